using System.Collections;
using Game.Utils;
using UnityEngine;

namespace Game.Managers
{
    public class UtilsManager : Singleton<UtilsManager>
    {
        void Awake()
        {
            base.Awake();
        }

        /// <summary>
        /// Runs the action after delay seconds of scaled time, so a delay started while time is
        /// frozen waits for it to run again.
        /// </summary>
        public void ExecuteDelay(System.Action action, float delay)
        {
            StartCoroutine(ExecuteDelayProgress(action, delay));
        }

        IEnumerator ExecuteDelayProgress(System.Action action, float delay)
        {
            yield return new WaitForSeconds(delay);

            action();
        }
    }
}
