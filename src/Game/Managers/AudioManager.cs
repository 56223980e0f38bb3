/*
 * Plays named clips through two serialized AudioSources and keeps the global AudioListener pause
 * in step with a player sound setting. Awake loads each clip once from Resources into a dictionary
 * keyed by the same names that Play and PlayExtern look up. The setting flag makes PauseSounds and
 * UnpauseSounds no-ops while sound is off, so pausing for an ad cannot re-enable muted audio.
 */
using Game.Utils;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Managers
{
    public class AudioManager : Singleton<AudioManager>
    {
        public enum Line
        {
            Main,
            Second
        }

        [SerializeField]
        private AudioSource _main;
        [SerializeField]
        private AudioSource _second;

        private Dictionary<string, AudioClip> _audios;

        private bool _soundSettings = true;

        public bool IsSoundSettings { get { return _soundSettings; } }

        public bool IsPaused { get { return AudioListener.pause; } }

        private void Awake()
        {
            base.Awake();

            _audios = new Dictionary<string, AudioClip>();

            Load(GlobalConstants.Audio.Main);
            Load(GlobalConstants.Audio.Button);
            Load(GlobalConstants.Audio.Explosion);
            Load(GlobalConstants.Audio.Reload);
            Load(GlobalConstants.Audio.Bullet);
            Load(GlobalConstants.Audio.RobotDeath);
        }

        public void Play(string name, bool loop = false, Line line = Line.Main)
        {
            // Stops whatever the chosen source was playing before swapping the clip; a name not
            // loaded in Awake throws KeyNotFoundException.
            AudioSource source = (line == Line.Main) ? _main : _second;

            source.Stop();
            source.clip = _audios[name];
            source.loop = loop;
            source.Play();
        }

        public void PlayExtern(string name, AudioSource audioSource, bool loop = false)
        {
            audioSource.Stop();
            audioSource.clip = _audios[name];
            audioSource.loop = loop;
            audioSource.Play();
        }

        public void EnableSoundSettings()
        {
            _soundSettings = true;
            AudioListener.pause = false;
        }

        public void DisableSoundSettings()
        {
            _soundSettings = false;
            AudioListener.pause = true;
        }

        public void PauseSounds()
        {
            // With sound disabled the listener is already paused, so both methods do nothing.
            if (_soundSettings)
            {
                AudioListener.pause = true;
            }
        }

        public void UnpauseSounds()
        {
            if (_soundSettings)
            {
                AudioListener.pause = false;
            }
        }

        private void Load(string name)
        {
            // A missing resource gives null, which is stored as is; a repeated name makes Add
            // throw.
            AudioClip audioClip = Resources.Load(name, typeof(AudioClip)) as AudioClip;

            _audios.Add(name, audioClip);
        }
    }
}
