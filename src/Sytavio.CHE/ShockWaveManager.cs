/*
 * Plays a ripple across the board. Starting from an origin tile, each active tile is scheduled
 * with DOTween to play its own wave, later and weaker the farther away it lies. Each overload
 * returns at once when the grid animation setting is off.
 */
using Sytavio.Core;
using DG.Tweening;
using UnityEngine;

namespace Sytavio.CHE
{
public class ShockWaveManager : SingletonMonoBehaviour<ShockWaveManager> {
	[SerializeField] private float m_Intensity = 1;
	[SerializeField] private float m_Duration = 1;
	[SerializeField] private float PropagationDelay = 0.05f;
	[SerializeField] private float DefaultDelay = 0.25f;
	[SerializeField] private float decay = 0.7f;

    public void StartWave(TileWaveBehaviour origin)
    {
		if (!DataManager.Instance.SettingData.GridAnimation) {
			return;
		}
		StartWave(origin, m_Intensity, DefaultDelay);
	}
	
	/// <summary>
	/// A two-argument call binds here and not to the three-parameter overload, so it gets
	/// DefaultDelay instead of 0.
	/// </summary>
	public void StartWave(TileWaveBehaviour origin, float intensity)
	{
		if (!DataManager.Instance.SettingData.GridAnimation) {
			return;
		}
        StartWave(origin, intensity, DefaultDelay);
	}

	public void StartWave(TileWaveBehaviour origin, float intensity, float shockDelay = 0f)
	{
		if (!DataManager.Instance.SettingData.GridAnimation) {
			return;
		}
		var position = origin.transform.position;
		var board = BoardManager.Instance.Board;
		var maxIndexX = board.GetUpperBound(0);
		var maxIndexY = board.GetUpperBound(1);

		for (int x = board.GetLowerBound(0); x <= maxIndexX; x++) {
			for (int y = board.GetLowerBound(1); y <= maxIndexY; y++) {
				var tile = board[x, y];
				// Manhattan distance in world x and y. With the default field values, a tile 3
				// units away starts after 3 * 0.05 + shockDelay seconds at intensity * 0.343. It
				// is skipped once the factor falls below 0.05.
				var distance = Mathf.Abs(tile.transform.position.x - position.x) + Mathf.Abs(tile.transform.position.y - position.y);
				var delay = distance * PropagationDelay + shockDelay;
				var attenuatedIntensity = intensity * Mathf.Pow(decay, distance);
				if (attenuatedIntensity < 0.05f || !tile.gameObject.activeInHierarchy) {
					continue;
				}
				DOVirtual.DelayedCall(delay, () =>
				{
					tile.GetComponentInChildren<TileWaveBehaviour>().TriggerWave(attenuatedIntensity, m_Duration, delay);
				});
			}
		}
	}
}
}
