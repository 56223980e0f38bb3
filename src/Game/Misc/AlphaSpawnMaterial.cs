using UnityEngine;

namespace Game.Misc
{
    /// <summary>
    /// Fades this object's own material instance in from fully transparent each time it is enabled,
    /// adding _speed to alpha once per frame.
    /// </summary>
    [RequireComponent(typeof(SkinnedMeshRenderer))]
    public class AlphaSpawnMaterial : MonoBehaviour
    {

        private Material _image;
        private Color _aux;

        [SerializeField]
        private float _speed = 0.1f;

        private bool _enabling;

        private void Awake()
        {
            // Accessing .material gives this renderer its own copy, so the fade does not touch
            // other objects sharing the asset.
            _image = GetComponent<SkinnedMeshRenderer>().material;
            _aux = _image.color;
        }

        private void OnEnable()
        {
            _enabling = true;
            // Alpha restarts at zero on every enable, so re-enabling a pooled object replays the
            // fade.
            _aux.a = 0;
            _image.color = _aux;
        }

        void Update()
        {
            if (_enabling)
            {

                _aux.a += _speed;

                _image.color = _aux;
            }

            if (_image.color.a >= 1)
            {
                _enabling = false;
            }
        }
    }
}
