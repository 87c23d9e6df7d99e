/*
 * Plays clips from Resources/Audio by name, with one AudioSource per name on a single root object
 * that survives scene loads. Play creates a name's source the first time that name is used, or
 * again if the source was destroyed, and reuses it after that, so playing a name again restarts
 * it. SetSingleAudioVolume and StopAudio do nothing for names that have never been played.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CNBRoot
{
    public static class HQSound
    {
        private static GameObject _root;
        private static Dictionary<string, AudioSource> _sources = new Dictionary<string, AudioSource>();

        public static void PlayMusic(string name, float volume, bool loop)
        {
            Play(name, volume, loop);
        }

        public static void PlaySound(string name)
        {
            Play(name, 1f, false);
        }

        public static void SetSingleAudioVolume(string name, float volume)
        {
            AudioSource source;
            // The second check skips a source whose object has been destroyed.
            if (_sources.TryGetValue(name, out source) && source)
            {
                source.volume = volume;
            }
        }

        public static void StopAudio(string name)
        {
            AudioSource source;
            if (_sources.TryGetValue(name, out source) && source)
            {
                source.Stop();
            }
        }

        private static void Play(string name, float volume, bool loop)
        {
            AudioSource source;
            if (!_sources.TryGetValue(name, out source) || !source)
            {
                // The root is built again if it has been destroyed.
                if (!_root)
                {
                    _root = new GameObject("HQSound");
                    Object.DontDestroyOnLoad(_root);
                }
                source = _root.AddComponent<AudioSource>();
                // If the clip is missing, clip is null, but the source is still kept under the
                // name.
                source.clip = Resources.Load<AudioClip>("Audio/" + name);
                _sources[name] = source;
            }
            source.volume = volume;
            source.loop = loop;
            source.Play();
        }
    }
}
