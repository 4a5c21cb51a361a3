/*
 * One sound record from the Prop XML plus a lazily loaded clip cache; after LoadConfig, sndName
 * holds the full Resources path including the group's prefix.
 */
using UnityEngine;
using XMLParser.Serialization;

namespace u3dSound
{
    [System.Serializable]
    [XmlRootAttribute("item")]
    public class PropVO
    {
        [XmlAttributeAttribute("name")]
        public string name;

        [XmlAttributeAttribute("group")]
        public string group;

        [XmlAttributeAttribute("scene")]
        public string scene;

        /// <summary>
        /// Compared by SoundGroup when every channel is busy: a sound may take over a reusable
        /// channel of lower or equal priority.
        /// </summary>
        [XmlAttributeAttribute("priority")]
        public int priority;

        [XmlAttributeAttribute("loop")]
        public bool loop;

        [XmlAttributeAttribute("preload")]
        public bool preload;

        [XmlAttributeAttribute("volume")]
        public float volume;

        [XmlAttributeAttribute("sndName")]
        public string sndName;

        [XmlAttributeAttribute("minDistance")]
        public float minDistance;

        [XmlAttributeAttribute("maxDistance")]
        public float maxDistance;

        private AudioClip mAudioClip;
        /// <summary>
        /// Loads on first call and caches; a failed load logs an error, returns null, and is
        /// retried on the next call because nothing was cached.
        /// </summary>
        public AudioClip GetAudioClip()
        {
            if (mAudioClip == null) { 
                mAudioClip = Resources.Load(sndName) as AudioClip;
                if (mAudioClip == null)
                {
                    Debug.LogError("找不到声音: "+sndName);
                }
            }
            return mAudioClip;
        }

        /// <summary>
        /// Only drops this reference, so the next GetAudioClip loads the clip again.
        /// </summary>
        public void ClearAudioClip()
        {
            if (mAudioClip == null)
                return;
            mAudioClip = null;
        }
    }
}
