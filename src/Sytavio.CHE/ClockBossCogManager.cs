/*
 * Turns all the boss's cogs at a shared speed, which the boss sets through SpeedUpCogs, ResetSpeed
 * and StopCogs. Update passes that speed to every cog each frame. The cog sprites are enabled when
 * the boss raises OnAppeared. MakeCogsFall sets a flag that ends the rotation loop, then drops the
 * cogs one at a time after random waits.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Sytavio.CHE
{
    public class ClockBossCogManager : MonoBehaviour
    {
        [SerializeField] private ClockBossBehaviour m_Boss;
        [SerializeField] private List<ClockBossCogBehaviour> m_Cogs = new List<ClockBossCogBehaviour>();
        /// <summary>
        /// Current per-frame speed handed to each cog; the two fields below are the values it
        /// switches between.
        /// </summary>
        [SerializeField] private float m_RotationSpeed = 20;
        [SerializeField] private float m_DefaultSpeed = 20;
        [SerializeField] private float m_SpeedUpSpeed = 100;
        private bool m_Died;

        private void Start()
        {
            m_Boss.OnAppeared += ShowCogs;
        }

        private void OnDestroy()
        {
            m_Boss.OnAppeared -= ShowCogs;
        }

        public void SpeedUpCogs()
        {
            m_RotationSpeed = m_SpeedUpSpeed;
        }

        public void ResetSpeed()
        {
            m_RotationSpeed = m_DefaultSpeed;
        }

        public void StopCogs()
        {
            m_RotationSpeed = 0;
        }

        private void Update()
        {
            if (m_Died)
            {
                return;
            }

            foreach (var _cog in m_Cogs)
            {
                _cog.Rotate(m_RotationSpeed);
            }
        }

        private void ShowCogs()
        {
            foreach (var _cog in m_Cogs)
            {
                // Expects a SpriteRenderer on each cog's own GameObject.
                _cog.GetComponent<SpriteRenderer>().enabled = true;
            }
        }

        public void MakeCogsFall()
        {
            m_Died = true;
            StartCoroutine(CO_MakeCogsFall());
        }

        private IEnumerator CO_MakeCogsFall()
        {
            foreach (var _cog in m_Cogs)
            {
                // The wait comes before every cog, including the first, so n cogs take between
                // 0.05n and 0.2n seconds to all start falling.
                yield return new WaitForSeconds(UnityEngine.Random.Range(0.05f, 0.2f));

                _cog.Fall();
            }
        }
    }
}
