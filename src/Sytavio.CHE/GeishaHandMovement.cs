/*
 * Animates a boss's hand as it slides in, wanders around a resting point with a small wobbling
 * tilt while its fingers wave, and reacts to the boss's sad and death events. Start schedules
 * Appear after eight seconds and subscribes to OnSad and OnDie. Appear and SadEffect turn the two
 * movement flags back on through delayed Invoke calls. Update drives the wander, tilt and finger
 * wave only while those flags are set, so each reaction clears them first and Update does not
 * fight its tweens.
 */
using DG.Tweening;
using UnityEngine;

namespace Sytavio.CHE
{
   

    public class GeishaHandMovement : MonoBehaviour
    {
        [Header("REFERENCES")]
        
        [Header("> Boss")]
        [SerializeField] private GeishaBossBehaviour m_GeishaBossBehaviour;
        
        [Header("> Hand")]
        [SerializeField] private Transform m_HandVisual;        
        [SerializeField] private Transform m_HandPlaceToReach;   
        [SerializeField] private Transform m_HandPlaceToBeShocked;       
        [SerializeField] private Transform m_HandPlaceToBeHappy;
        [SerializeField] private Transform[] m_Fingers;

        [Header("SETTINGS")]
        [SerializeField] private bool m_CanMove;
        [SerializeField] private bool m_CanMoveFingers;
        
        [SerializeField] private float m_Speed = 1f;
   
        [SerializeField] private float m_Radius = 2f;
        [SerializeField] private float m_YFingerMovementRanger = 0.05f;

        [Header("Rotation Settings")]
        [SerializeField] private float m_RotationSpeed = 30f;    
        [SerializeField] private float m_RotationSmoothTime = 0.5f;
        
        
        [SerializeField] private float m_SadRotationAngle = 10f;
        [SerializeField] private float m_HappyRotationAngle = 10f;
        
        private Vector2 m_TargetPosition;       
        private Vector2 m_CurrentVelocity;    
        [Header("Interpolation Settings")]
        [SerializeField] private AnimationCurve m_SpeedCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);      
        
        private  float m_JourneyTime;        
        private float m_JourneyProgress;  
        private float m_TargetRotation;
        private float m_CurrentRotationVelocity;
        private float m_TauntTimer;            
        private float m_NextTauntTime;
        private void Start()
        {
            Invoke("Appear", 8f);
            m_GeishaBossBehaviour.OnSad += SadEffect;
            m_GeishaBossBehaviour.OnDie += DestroyEffect;
        }

        private void DestroyEffect()
        {
            m_CanMove = false;
            m_CanMoveFingers = false;
            m_HandVisual.DOKill();
            // Subtracting Vector3.down raises the hand six units above its reach point. The 3
            // second Destroy lands exactly when the 1 second delay plus the 2 second tween ends.
            m_HandVisual.DOLocalMove(m_HandPlaceToReach.localPosition - Vector3.down * 6f, 2f).SetDelay(1f);
            m_HandVisual.DOLocalRotate(Vector3.forward * m_SadRotationAngle, 2f).SetEase(Ease.OutBack).SetDelay(1f);
            Destroy(gameObject, 3f);
        }

        private void Appear()
        {
            // The hand starts tilted by up to 10 degrees either way. It straightens over 0.6
            // seconds, starting 0.1 seconds before it arrives.
            m_HandVisual.transform.rotation = Quaternion.Euler(0, 0,Random.Range(-10f, 10f));
            var duration = Random.Range(1f, 1.3f);
            m_HandVisual.DOLocalMove(m_HandPlaceToReach.localPosition, duration).SetEase(Ease.OutBack);
            m_HandVisual.DOLocalRotate(Vector3.zero, 0.6f).SetEase(Ease.OutBack).SetDelay(duration - 0.1f);
          
            // Free motion starts 0.1 seconds after the straightening tween ends, so Update's
            // rotation does not overwrite it.
            Invoke("CanMove", duration + 0.6f);
            Invoke("CanMoveFingers", duration + 0.6f);
        }
        
        private void OnDestroy()
        {
            m_GeishaBossBehaviour.OnSad -= SadEffect;
            m_GeishaBossBehaviour.OnDie -= DestroyEffect;
        }

        private void SadEffect()
        {
            m_CanMove = false;
            m_CanMoveFingers = false;
            // DOKill stops only the hand's tweens, and the finger tweens below are separate. The
            // flags stay off for two seconds so the wave loop does not override those finger
            // moves.
            m_HandVisual.DOKill();
            m_HandVisual.DOLocalMove(m_HandPlaceToBeShocked.localPosition, 0.2f);
            m_HandVisual.DOLocalRotate(Vector3.forward * m_SadRotationAngle, 0.2f).SetEase(Ease.OutBack);
            foreach (var finger in m_Fingers)
                finger.DOLocalMoveY(m_YFingerMovementRanger, 0.2f);
            Invoke("CanMove", 2f);
            Invoke("CanMoveFingers", 2f);
        }

        private void HappyEffect()
        {
            m_CanMove = false;
            m_HandVisual.DOKill();
            m_HandVisual.DOLocalMove(m_HandPlaceToBeHappy.localPosition, 0.2f);
            m_HandVisual.DOLocalRotate(Vector3.forward * m_HappyRotationAngle, 0.2f).SetEase(Ease.OutBack);
            Invoke("CanMove", 2f);
        }

        private void CanMove()
        {
            m_CanMove = true;
        }
        
        private void CanMoveFingers()
        {
            m_CanMoveFingers = true;
        }

        private void Update()
        {    
            if (m_CanMove) {
                RotateHand();      
                MoveHand();       
            }
            
            if (m_CanMoveFingers)
            {
                UpdateFingerPositions();
            }
        }
        
        private void UpdateFingerPositions()
        {
            if (m_Fingers == null || m_Fingers.Length == 0)
                return;
            var time = Time.time * m_Speed;
            var fingerCount = m_Fingers.Length;
            for (int i = 0; i < fingerCount; i++)
            {
                // With three fingers the offsets are 0, 0.5 and 1, which become phase shifts of 0,
                // π and 2π after the doubling, so the outer fingers rise together while the middle
                // one falls. At the default speed of 1, one cycle takes π seconds, about 3.1, and
                // the amplitude is ±0.05.
                var offsetTime = (float)i / (fingerCount - 1);
                var yMovement = Mathf.Sin((time + offsetTime * Mathf.PI)* 2) * m_YFingerMovementRanger;
                var newPosition = m_Fingers[i].localPosition; 
                newPosition.y = yMovement;
                m_Fingers[i].localPosition = newPosition;
            }
        }
    
        private void MoveHand()
        {
            // While m_JourneyTime is still 0, the division gives infinity for a positive frame
            // time and Clamp01 turns that into 1. The journey therefore ends at once and a first
            // real target is chosen.
            m_JourneyProgress += Time.deltaTime / m_JourneyTime;
            m_JourneyProgress = Mathf.Clamp01(m_JourneyProgress);
            
            float curveSpeedFactor = m_SpeedCurve.Evaluate(m_JourneyProgress);
            
            Vector2 currentPosition = m_HandVisual.position; 
            // Lerp covers a fraction of the remaining gap each frame, so the hand eases in. At 60
            // fps with speed 1 and a curve value of 1, it covers about 1/60 of the gap per frame.
            Vector2 newPosition = Vector2.Lerp(currentPosition, m_TargetPosition, curveSpeedFactor * m_Speed * Time.deltaTime);
       
            m_HandVisual.position = newPosition;
            
            // A new target comes when the hand is within 0.1 units or when the 1 to 3 second
            // journey time runs out, whichever is first, so a slow approach cannot stall it.
            if (Vector2.Distance(currentPosition, m_TargetPosition) < 0.1f || m_JourneyProgress >= 1f)
                SetNewTargetPosition();
        }

        private void SetNewTargetPosition()
        {       
            Vector2 randomOffset = Random.insideUnitCircle * m_Radius;        
            m_TargetPosition = (Vector2)m_HandPlaceToReach.position + randomOffset;
            
            m_JourneyTime = Random.Range(1f, 3f);      
            m_JourneyProgress = 0f;      
        }
        
        private void RotateHand()
        {
            // The hand turns at most m_RotationSpeed degrees per second. Once it is within 1
            // degree of the target, a new random tilt between -5 and 5 degrees is picked.
            float newRotation = Mathf.SmoothDampAngle(m_HandVisual.eulerAngles.z, m_TargetRotation, ref m_CurrentRotationVelocity, m_RotationSmoothTime, m_RotationSpeed);
            m_HandVisual.rotation = Quaternion.Euler(0, 0, newRotation);
            
            if (Mathf.Abs(Mathf.DeltaAngle(m_HandVisual.eulerAngles.z, m_TargetRotation)) < 1f)
                SetNewTargetRotation();
        }
        
        private void SetNewTargetRotation()
        {
            m_TargetRotation = Random.Range(-5f, 5f); 
        }
    }
}
