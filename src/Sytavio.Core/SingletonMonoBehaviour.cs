using UnityEngine;

namespace Sytavio.Core
{
    public abstract class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
    {
        #region Fields

        private static T s_Instance;

        #endregion

        #region Properties

        // Set in Awake; a subclass with its own Awake hides this one, so the first call finds the object in the scene.
        public static T Instance
        {
            get
            {
                if (s_Instance == null)
                {
                    s_Instance = FindObjectOfType<T>();
                }
                return s_Instance;
            }
        }

        #endregion

        #region Unity Events

        protected virtual void Awake()
        {
            s_Instance = this as T;
        }

        #endregion
    }
}
