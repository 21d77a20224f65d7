/*
 * Empty MonoBehaviour component whose Start and Update callbacks do nothing.
 */
using Sytavio.CHE;
using DG.Tweening;
using TMPro;
using UnityEngine;

namespace Sytavio.CHE
{
    using Sytavio.TextHelpers;

    public class ChaosCross : MonoBehaviour
    {
        private void Start()
        {
            
        }

        private void Update()
        {

        }
    }
}
