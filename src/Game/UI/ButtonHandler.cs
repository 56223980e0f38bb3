/*
 * Turns pointer down and up into three events. Down and up each fire once per pointer action.
 * Pressed starts once the press has lasted the threshold and keeps firing every frame after that.
 * The state and elapsed time are shared between the pointer callbacks and Update.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Game.UI
{
    public class ButtonHandler : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        public event Action OnButtonDown;
        public event Action OnButtonPressed;
        public event Action OnButtonUp;

        /// <summary>
        /// The hold time, in seconds, before pressed events begin.
        /// </summary>
        static readonly float _timeThreshold = 0.1f;

        State _currentState;
        float _pressingTime = 0;

        #region Public Functions
        public void OnPointerDown(PointerEventData eventData)
        {
            if (OnButtonDown != null)
                OnButtonDown();

            _currentState = State.DOWN;
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            // Resetting to 0 is what stops the per-frame pressed events.
            _pressingTime = 0;

            if (OnButtonUp != null)
                OnButtonUp();

            _currentState = State.IDLE;
        }
        #endregion

        #region Unity Functions
        void Update()
        {
            if (_currentState == State.DOWN)
            {
                _pressingTime += Time.deltaTime;
            }

            // After the state moves to PRESSEING, the time stops growing but stays at or above the
            // threshold. Because of that, OnButtonPressed fires every frame until pointer up.
            if (_pressingTime >= _timeThreshold)
            {
                if (OnButtonPressed != null)
                    OnButtonPressed();

                _currentState = State.PRESSEING;
            }
        }
        #endregion

        enum State
        {
            IDLE,
            DOWN,
            PRESSEING
        }
    }
}
