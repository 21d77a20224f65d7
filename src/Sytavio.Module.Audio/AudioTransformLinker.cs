/*
 * Passes this object's transform to the AudioManager singleton when the object is destroyed,
 * skipping the call if there is no instance.
 */
using Sytavio.Core;
using UnityEngine;

namespace Sytavio.Module.Audio
{
	public class AudioTransformLinker : MonoBehaviour
	{
		#region Behaviour methods

		void OnDestroy()
		{
			SingletonMonoBehaviour<AudioManager>.Instance?.OnDestroyTransform(transform);
		}

		#endregion
	}
}
