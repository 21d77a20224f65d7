/*
 * Serializable holder pairing a part transform with two reference transforms.
 */
using System;
using UnityEngine;

namespace Sytavio.CHE
{
    [Serializable]
    public class FishBodyPart
    {
        public Transform m_Part;
        public Transform m_DefaultPlace;
        public Transform m_PlaceToReach;
    }
}
