/*
 * Each frame reads the joystick, zeroes any axis whose magnitude is within its dead zone, and
 * passes x and y to PlayerController.MoveView.
 */
using UnityEngine;

namespace Game.Player
{
    [RequireComponent(typeof(PlayerController))]
    public class InputPlayerController : MonoBehaviour
    {
        [SerializeField]
        private UltimateJoystick _ultimateJoystick;

        [SerializeField]
        private float _xDeadZone = 0.05f;
        [SerializeField]
        private float _yDeadZone = 0.05f;

        private PlayerController _playerController;

        private float _x;

        private float _y;

        private void OnEnable()
        {

        }

        void Start()
        {
            _playerController = GetComponent<PlayerController>();
        }

        void Update()
        {


            // With a 0.05 dead zone, 0.03 becomes 0 and -0.2 stays -0.2. Values beyond the zone
            // aren't rescaled.
            _x = Mathf.Abs(_ultimateJoystick.GetPosition().x) > _xDeadZone ? _ultimateJoystick.GetPosition().x : 0;
            _y = Mathf.Abs(_ultimateJoystick.GetPosition().y) > _yDeadZone ? _ultimateJoystick.GetPosition().y : 0;

            _playerController.MoveView(_x, _y);

        }
    }
}
