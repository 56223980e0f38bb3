/*
 * Fades this skinned mesh's material in from transparent each time the object is enabled. Alpha
 * rises by _speed every frame until it reaches 1.
 */
using UnityEngine;

namespace Game.Misc
{
    [RequireComponent(typeof(SkinnedMeshRenderer))]
    public class AlphaSpawnMaterial : MonoBehaviour
    {

        private Material _material;
        private Color _color;

        [SerializeField]
        private float _speed = 0.1f;

        private bool _enabling;

        private void Awake()
        {
            // Renderer.material gives this renderer its own material instance, so the fade leaves
            // other objects untouched.
            _material = GetComponent<SkinnedMeshRenderer>().material;
            _color = _material.color;
        }

        private void OnEnable()
        {
            _enabling = true;
            _color.a = 0;
            _material.color = _color;
        }

        void Update()
        {
            if (_enabling)
            {

                // The step is per frame, not per second. At 0.1 the fade takes ten frames.
                _color.a += _speed;

                _material.color = _color;
            }

            if (_material.color.a >= 1)
            {
                _enabling = false;
            }
        }
    }
}
