/*
 * Plays weapon sounds through five AudioSources so they can overlap. Each Play call hands the name
 * to AudioManager.PlayExtern on the first source that isn't playing. If all five are busy, the
 * sound is dropped.
 */
using UnityEngine;

namespace Game.Player
{
    public class AudioWeaponController : MonoBehaviour
    {

        [SerializeField]
        private AudioSource _audioSource1;

        [SerializeField]
        private AudioSource _audioSource2;

        [SerializeField]
        private AudioSource _audioSource3;

        [SerializeField]
        private AudioSource _audioSource4;

        [SerializeField]
        private AudioSource _audioSource5;

        public void Play(string name)
        {
            // A reload first silences sources 1 to 3. The reload therefore lands on source 1 and
            // cuts off the shots there, while sources 4 and 5 keep playing.
            if (name == GlobalConstants.Audio.Reload)
            {
                _audioSource1.Stop();
                _audioSource2.Stop();
                _audioSource3.Stop();
            }

            // Sources are checked in a fixed order, so the lowest free one is always used.
            if (!_audioSource1.isPlaying)
            {
                Game.Utils.Singleton<Game.Managers.AudioManager>.Instance.PlayExtern(name, _audioSource1, false);
            }
            else if (!_audioSource2.isPlaying)
            {
                Game.Utils.Singleton<Game.Managers.AudioManager>.Instance.PlayExtern(name, _audioSource2, false);
            }
            else if (!_audioSource3.isPlaying)
            {
                Game.Utils.Singleton<Game.Managers.AudioManager>.Instance.PlayExtern(name, _audioSource3, false);
            }
            else if (!_audioSource4.isPlaying)
            {
                Game.Utils.Singleton<Game.Managers.AudioManager>.Instance.PlayExtern(name, _audioSource4, false);
            }
            else if (!_audioSource5.isPlaying)
            {
                Game.Utils.Singleton<Game.Managers.AudioManager>.Instance.PlayExtern(name, _audioSource5, false);
            }
        }
    }
}
