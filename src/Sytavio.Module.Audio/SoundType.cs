/*
 * Names the two categories a sound can fall under: effects or ambience.
 */
namespace Sytavio.Module.Audio {
	public enum SoundType {
		SoundEffect,
		Ambience
	}
}
