using UnityEngine;

namespace WelbeVel
{
    public class AudioManager : Singleton<AudioManager>
    {
        public enum AudioType { FX }

        // One source for each AudioType, in its order.
        public AudioSource[] sources;

        public void PlayOneShot(AudioClip clip, float volume, AudioType type)
        {
            sources[(int)type].PlayOneShot(clip, volume);
        }
    }
}
