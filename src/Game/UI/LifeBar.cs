/*
 * Uses the sibling Slider as a life bar. UpdateMaxLife sets the maximum and fills the bar, and
 * UpdateLife moves the current value.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Game.UI
{
    [RequireComponent(typeof(Slider))]
    public class LifeBar : MonoBehaviour
    {
        Slider _life;

        void Awake()
        {
            // Cached here, so the update methods need Awake to have run first.
            _life = GetComponent<Slider>();
        }

        public void UpdateLife(float life)
        {
            // The Slider clamps this value to its min and max range.
            _life.value = life;
        }

        public void UpdateMaxLife(float life)
        {
            _life.maxValue = life;
            _life.value = life;
        }
    }
}
