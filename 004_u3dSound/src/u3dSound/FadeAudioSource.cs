/*
 * Plain data for one volume fade: channel index, source, start and target volume, timing,
 * completion callback and whether to stop.
 */
using UnityEngine;

namespace u3dSound
{
    public class FadeAudioSource
    {
        public int channelIdx = -1;
        public float targetVolume;
        public float initialVolume;
        public float fadeTime;
        public float initialTime;
        public float accumTime;
        public AudioSource audioSrc;
        public System.Action fnCb;
        public bool stopOnFinish;
    }
}
