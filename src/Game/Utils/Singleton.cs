namespace Game.Utils {
    using UnityEngine;

    /// <summary>
    /// Statics are separate for each T. Instance is null before Awake and after the instance is
    /// destroyed.
    /// </summary>
    public abstract class Singleton<T> : MonoBehaviour where T : MonoBehaviour {

        private static T s_instance;
        private static bool s_isDestroyed = false;

        protected Singleton() {
        }

        /// <summary>
        /// The instance.
        /// </summary>
        public static T Instance {
            get {
                // No instance if destroyed
                if (s_isDestroyed) {
                    return null;
                }

                // No instance if not set
                if (s_instance == null) {
                    return null;
                }

                return s_instance;
            }
        }

        /// <summary>
        /// Unity lifecycle event.
        /// </summary>
        protected virtual void Awake() {
            // A duplicate only logs an error, and the newest instance still replaces the stored
            // one.
            if (s_instance != null) {
                Debug.LogError("Existe más de una instancia de " + GetType().Name);
            }

            s_instance = this as T;
            s_isDestroyed = false;
        }

        /// <summary>
        /// Unity lifecycle event.
        /// </summary>
        private void OnDestroy() {
            // A replaced instance leaves the newer one stored, as when a reloaded scene awakes
            // before the old one is destroyed.
            if (s_instance != this) {
                return;
            }

            s_instance = null;
            // Cleared again when another instance awakes.
            s_isDestroyed = true;
        }
    }
    
}
