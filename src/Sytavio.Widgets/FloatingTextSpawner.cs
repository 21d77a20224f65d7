/*
 * Shows short floating-text popups taken from a pool of copies of a template object; each copy is
 * animated by its FloatingText component using this spawner's duration, translation, randomness
 * and curves. Awake creates the pool and the waiting queue, so Spawn must not run before it. With
 * stacking off, a text requested while any pooled text is busy waits in a queue. FreeText is
 * handed to Float as the finish callback: it returns the object to the pool and replays the next
 * queued request.
 */
using System.Collections.Generic;
using Sytavio.Module.Pooling;
using UnityEngine;

namespace Sytavio.Widgets
{
    public class FloatingTextSpawner : MonoBehaviour
    {

        #region Setup
        [Header("Setup")]
        [SerializeField] 
        int m_PoolCount = 5;
        
        [SerializeField]
        GameObject m_TextTemplate;
        
        /// <summary>
        /// When false, a new text is shown only while no pooled text is busy, and the others wait
        /// in m_TextWaitingRoom.
        /// </summary>
        [SerializeField] 
        bool m_AllowStack;
        #endregion
        
        #region Behaviour
        [Header("Behaviour")]
        [SerializeField] 
        float m_Duration = 1f;
        
        /// <summary>
        /// These hidden fields are still serialized; they are only left out of the default
        /// Inspector.
        /// </summary>
        [SerializeField, HideInInspector]
        float m_XTranslation = 0f;
        
        [SerializeField, HideInInspector]
        float m_YTranslation = 100f;
        
        [SerializeField, HideInInspector]
        Vector2 m_PositionRandomness = Vector2.zero;
        
        /// <summary>
        /// Adds a random offset of up to half of each component to the base translation. For
        /// example, y = 20 with the default 100 gives a Y travel between 90 and 110.
        /// </summary>
        [SerializeField, HideInInspector]
        Vector2 m_TranslationRandomness = Vector2.zero;
        
        [SerializeField]
        AnimationCurve m_AlphaCurve = AnimationCurve.Linear(0, 1, 1, 0);
        
        [SerializeField]
        AnimationCurve m_ScaleCurve = AnimationCurve.Linear(0, 1, 1, 1);

        [SerializeField, HideInInspector]
        AnimationCurve m_XCurve = AnimationCurve.Linear(0, 0, 1, 1);
        
        [SerializeField, HideInInspector]
        AnimationCurve m_YCurve = AnimationCurve.Linear(0, 0, 1, 1);


        #endregion 

        ObjectPool m_Pool;
        Queue<FloatingTextData> m_TextWaitingRoom;

        /// <summary>
        /// Snapshot of Spawn's arguments, kept so a queued request can be replayed unchanged from
        /// FreeText.
        /// </summary>
        struct FloatingTextData
        {
            public string Text;
            public Color? Color;
            public Space Space;
            public Transform Target;

            public FloatingTextData(string text, Color? color, Space space = Space.World, Transform target = null)
            {
                Text = text;
                Color = color;
                Space = space;
                Target = target;
            }
        }

        void Awake()
        {
            // The pool is added at runtime and filled from the template with m_PoolCount objects.
            m_Pool = gameObject.AddComponent<ObjectPool>();
            m_Pool.SetPoolData(m_TextTemplate, m_PoolCount, ObjectPool.ExtensionMethod.Add);
            m_TextWaitingRoom = new Queue<FloatingTextData>();
        }

        /// <summary>
        /// The null checks let this run before Awake. It drops queued requests as well as clearing
        /// the pool.
        /// </summary>
        public void Clear()
        {
            m_TextWaitingRoom?.Clear();
            if (m_Pool != null)
                m_Pool.Clear();
        }
        
        public void Spawn(string text)
        {
            Spawn(text, null);
        }
        
        public void Spawn(string text, Color? color, Space space = Space.World, Transform targetTransform = null)
        {
            // A waiting request keeps its target Transform reference, which is read only when the
            // request is finally shown.
            if (!m_AllowStack && m_Pool.BusyCount != 0)
            {
                m_TextWaitingRoom.Enqueue(new FloatingTextData(text, color, space, targetTransform));
                return;
            }
            
            // Reference to pool
            FloatingText floatingText = m_Pool.PoolTake().GetComponent<FloatingText>();

            // Without a color, SetColor is skipped, so the pooled text keeps whatever color it had
            // from its last use.
            if(color.HasValue)
                floatingText.SetColor(color.Value);
            
            var spawnTransform = targetTransform;
            
            // With a target, the text starts at the target's position and the target is passed to
            // Float. Otherwise the spawner's own transform is passed.
            if (targetTransform)
                floatingText.transform.position = targetTransform.position;
            else spawnTransform = transform;

            // Random.value is sampled separately for X and Y on every spawn, so two texts never
            // share an offset unless the random values coincide.
            floatingText.Float(spawnTransform, m_PositionRandomness, text, m_Duration, m_XTranslation + (Random.value - 0.5f) * m_TranslationRandomness.x, m_YTranslation + (Random.value-.5f) * m_TranslationRandomness.y, m_AlphaCurve, m_ScaleCurve, m_XCurve, m_YCurve, FreeText, space);
        }
        
        void FreeText(FloatingText t)
        {
            m_Pool.PoolReturn(t.gameObject);
            if (m_TextWaitingRoom.Count > 0)
            {
                var d = m_TextWaitingRoom.Dequeue();
                // This goes through Spawn again, so if the pool still reports a busy text the
                // request is queued once more, this time at the back.
                Spawn(d.Text, d.Color, d.Space, d.Target);
            }
        }
        

    }
}
