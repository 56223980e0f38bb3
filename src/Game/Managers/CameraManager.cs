/*
 * Exposes the serialized main camera through the singleton and lets callers toggle whether it
 * renders.
 */
using Game.Utils;
using UnityEngine;

namespace Game.Managers
{
    public class CameraManager : Singleton<CameraManager>
    {
        [SerializeField]
        private Camera _mainCamera;

        public Camera MainCamera { get { return _mainCamera; } }

        public void SetEnableMainCamera(bool enable)
        {
            _mainCamera.enabled = enable;
        }
    }
}
