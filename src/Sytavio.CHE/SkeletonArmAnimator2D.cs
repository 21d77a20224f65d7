/*
 * Sways a skeleton arm's bones. Each bone swings between its min and max angle on a sine with its
 * own speed and phase. OnAngry pauses the sway for 2 s while the bones rotate to angryAngle and
 * shake, then blends back over 0.3 s from the angles they reached. OnHappy speeds up every bone
 * after the third for 2 s. It then restores the default speed and shifts the phase so the sine
 * carries on without a jump.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

namespace Sytavio.CHE
{
    public class SkeletonArmAnimator2D : MonoBehaviour
    {
        [System.Serializable]
        public class Bone
        {
            public Transform bone;
            public float minAngle = -20f;
            public float maxAngle = 20f;
            public float speed = 2f;
            public float phaseOffset;
            public float angryAngle;

            /// <summary>
            /// The bone's z angle captured when a hold ends, folded into -180..180, and used as the
            /// start of the blend back.
            /// </summary>
            [HideInInspector] public float blendStartAngle;
        }

        public Bone[] bones;

        [SerializeField] private float m_DefaultFinderSpeed = 1.5f;
        [SerializeField] private float m_FingerSpeedHappy = 3f;

        private float blendDuration = 0.3f; // durée du blend en secondes

        private bool isHolding = false;
        private float holdEndTime = 0f;
        private float frozenTime = 0f;

        private DeerBossBehaviour m_Boss = null;
        private Coroutine m_FingerCoroutine = null;

        private bool isBlendingBack = false;
        private float blendStartTime = 0f;
        private float blendStartAngle = 0f;

        private void Start()
        {
            m_Boss = GetComponentInParent<DeerBossBehaviour>();

            m_Boss.OnAngry += AngryAnimation;
            m_Boss.OnHappy += HappyAnimation;
        }

        private void OnDestroy()
        {
            if (m_Boss)
            {
                m_Boss.OnAngry -= AngryAnimation;
                m_Boss.OnHappy -= HappyAnimation;
            }
        }

        void Update()
        {
            float now = Time.time;

            foreach (var bone in bones)
            {
                if (bone.bone == null) continue;

                // While holding, Update leaves the rotation alone so the angry tweens control the
                // bones.
                if (!isHolding)
                {
                    if (isBlendingBack)
                    {
                        // Goes from 0 at the start of the blend to 1 after 0.3 s. At 0.15 s it is
                        // 0.5, halfway between the captured angle and the sway angle, which keeps
                        // moving.
                        float tBlend = (now - blendStartTime) / blendDuration;
                        // The flag is cleared during the bone loop, so later bones in the same
                        // frame take the plain branch, which gives the same angle as tBlend 1.
                        if (tBlend >= 1f) { isBlendingBack = false; tBlend = 1f; }

                        // Maps the sine from -1..1 onto 0..1 for the Lerp between the min and max
                        // angle.
                        float oscT = (Mathf.Sin((now - frozenTime) * bone.speed + bone.phaseOffset) + 1f) * 0.5f;
                        float oscAngle = Mathf.Lerp(bone.minAngle, bone.maxAngle, oscT);

                        float finalAngle = Mathf.LerpAngle(bone.blendStartAngle, oscAngle, tBlend);
                        bone.bone.localRotation = Quaternion.Euler(0f, 0f, finalAngle);
                    }
                    else
                    {
                        float oscT = (Mathf.Sin((now - frozenTime) * bone.speed + bone.phaseOffset) + 1f) * 0.5f;
                        float angle = Mathf.Lerp(bone.minAngle, bone.maxAngle, oscT);
                        bone.bone.localRotation = Quaternion.Euler(0f, 0f, angle);
                    }
                }
            }

            // fin de hold -> démarrer le blend retour
            if (isHolding && Time.time >= holdEndTime)
            {
                isHolding = false;
                isBlendingBack = true;
                blendStartTime = Time.time;
                foreach (var bone in bones)
                {
                    if (bone.bone == null) continue;
                    float z = bone.bone.localEulerAngles.z;
                    // localEulerAngles reports 0..360. For example, 350 becomes -10 to match
                    // ranges like -20..20.
                    if (z > 180f) z -= 360f;
                    bone.blendStartAngle = z;
                }
            }
        }

        private void AngryAnimation()
        {
            isHolding = true;
            // Calling this again during a hold pushes the end back to 2 s after the latest call.
            holdEndTime = Time.time + 2f;

            foreach (var bone in bones)
            {
                if (bone.bone == null) continue;

                float angle = bone.angryAngle; // tu peux mettre une valeur par os
                bone.bone.DOLocalRotate(new Vector3(0f, 0f, angle), 0.2f);
                bone.bone.DOShakePosition(1f, 0.2f);
            }
        }

        private void HappyAnimation()
        {
            int count = 0;
            foreach (Bone item in bones)
            {
                ++count;

                // Only bones from the fourth one on change speed. The first three keep their own.
                if(count > 3)
                {
                    item.speed = m_FingerSpeedHappy;
                }
            }

            if(m_FingerCoroutine != null)
            {
                StopCoroutine(m_FingerCoroutine);
            }

            m_FingerCoroutine = StartCoroutine(CO_CancelHappyAnimation(2));
        }

        private IEnumerator CO_CancelHappyAnimation(float delay)
        {
            yield return new WaitForSeconds(delay);

            float now = Time.time;
            int count = 0;
            foreach (Bone item in bones)
            {
                ++count;

                if(count > 3)
                {
                    // Keeps the sine argument unchanged at the switch. At time 10 with speed 3 and
                    // offset 0, the argument is 30. With the default 1.5, the new offset is 30 -
                    // 15 = 15, so the argument is still 30.
                    float old = (now - frozenTime) * item.speed + item.phaseOffset;
                    item.speed = m_DefaultFinderSpeed;
                    item.phaseOffset = old - (now - frozenTime) * item.speed;
                }
            }
        }
    }
}
