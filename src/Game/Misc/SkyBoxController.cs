/*
 * Spins the scene skybox by advancing its material's "_Rotation" value in every LateUpdate, and
 * sets it back to 0 on quit.
 */
using UnityEngine;

namespace Game.Misc
{
    public class SkyBoxController : MonoBehaviour
    {

        private Material _skybox;

        [SerializeField]
        private float _speed = 0.1f;

        private float _rotation;

        void Awake()
        {
            _skybox = RenderSettings.skybox;
        }

        void LateUpdate()
        {
            _rotation = _skybox.GetFloat("_Rotation");


            // Wraps before adding, so the value stays between 0 and 360 + _speed.
            if (_rotation >= 360)
            {
                _rotation = 0;
            }

            _rotation += _speed;

            _skybox.SetFloat("_Rotation", _rotation);
        }


        void OnApplicationQuit()
        {
            // The skybox material is shared, so this stops it from keeping the last angle.
            _skybox.SetFloat("_Rotation", 0);
        }
    }
}
