/*
 * Lets a particle effect finish before removing it.
 */
using System.Collections;
using UnityEngine;

namespace Sytavio.CHE
{
    public class ParticleAutoCleanup : MonoBehaviour
    {
        private ParticleSystem _ps;
        
        private void Awake()
        {
            _ps = GetComponent<ParticleSystem>();
        }

        public void StopAndCleanup()
        {
            // Detaching keeps the remaining particles alive even if the former parent is
            // destroyed.
            transform.parent = null;
            
            var emission = _ps.emission;
            emission.enabled = false;
            
            _ps.Stop(true, ParticleSystemStopBehavior.StopEmitting);
            StartCoroutine(CO_Cleanup());
        }

        private IEnumerator CO_Cleanup()
        {
            // IsAlive(true) includes child systems, so the object is destroyed only once every
            // particle is gone.
            yield return new WaitUntil(() => !_ps.IsAlive(true));
            Destroy(gameObject);
        }
    }
}
