/*
 * Spawns a random number of copies of a particle prefab at this object's position after a 0.3 s
 * delay. It then destroys this object 0.3 s after the configured delay, so the spawned copies
 * outlive it.
 */
using System.Collections;
using UnityEngine;

namespace Sytavio.CHE
{
	public class BombParticleChessBehaviour : MonoBehaviour
	{
		[SerializeField] private GameObject m_PS_Prefab;

		[SerializeField] private float m_DelayBeforeDestroy = 5;

		[SerializeField] private Vector2Int m_InstantiateRange = new Vector2Int(3, 6);

		private void Start()
		{
			Destroy(gameObject, m_DelayBeforeDestroy + 0.3f);

			StartCoroutine(CO_InstantiateParticles());
		}

		private IEnumerator CO_InstantiateParticles(float delay = 0.3f)
		{
			yield return new WaitForSeconds(delay);

			// Integer Random.Range excludes the maximum, so the default (3, 6) yields 3 to 5
			// copies.
			int count = Random.Range(m_InstantiateRange.x, m_InstantiateRange.y);

			for (int i = 0; i < count; i++)
			{
				Instantiate(m_PS_Prefab, transform.position, Quaternion.identity);
			}
		}
	}
}
