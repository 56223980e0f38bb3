/*
 * Fades a UI Image in from transparent on every enable. Update adds _speed to alpha each frame
 * until alpha reaches at least 1.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Game.Misc
{
    [RequireComponent(typeof(Image))]
    public class AlphaSpawnUI : MonoBehaviour
    {
        private Image _image;
        private Color _color;

        [SerializeField]
        private float _speed = 0.01f;
        private bool _enabling;

        private void Awake()
        {
            _image = GetComponent<Image>();
            _color = _image.color;
        }

        private void OnEnable()
        {
            _enabling = true;
            // _color still holds the RGB read in Awake, so only alpha changes.
            _color.a = 0;
            _image.color = _color;
        }

        void Update()
        {
            if (_enabling)
            {

                // The step is per frame. At the default 0.01 the fade takes about 100 frames, so
                // it runs faster at higher frame rates.
                _color.a += _speed;

                _image.color = _color;
            }

            if (_image.color.a >= 1)
            {
                _enabling = false;
            }
        }
    }
}
