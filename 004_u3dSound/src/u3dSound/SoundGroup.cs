/*
 * Owns a fixed pool of SoundChannels, each on its own child object with an AudioSource, and hands
 * them out to play requests. Every play request goes through GetFreeChannel, which prefers an idle
 * channel, then a reusable busy one of lower priority, then one of equal priority, and otherwise
 * returns null. Pausing the group sets a flag that makes the Play overloads other than PlayPause,
 * and FadeIn and FadeOut, return null until ResumeAll. The owner must call Update each frame so
 * channels advance.
 */
using UnityEngine;

namespace u3dSound
{
    public class SoundGroup
    {
        private float volume = 1;
        private SoundChannel[] _channels;
        private bool paused;

        /// <summary>
        /// Returns the live array, so callers act on the pooled channels directly.
        /// </summary>
        public SoundChannel[] GetChannels()
        {
            return _channels;
        }

        public float Volume
        {
            get
            {
                return volume;
            }
            // Channels that are idle or fading only store the value; see SoundChannel.Volume.
            set
            {
                volume = value;
                for (int i = 0; i < _channels.Length; i++)
                    _channels[i].Volume = volume;
            }
        }

        /// <summary>
        /// Creates children named "Channel 0", "Channel 1" and so on under go; a count of 0 gives a
        /// group whose Play calls always return null.
        /// </summary>
        public SoundGroup(GameObject go, int channelsCount)
        {
            _channels = new SoundChannel[channelsCount];
            for (int i = 0; i < channelsCount; i++)
            {
                GameObject childGO = new GameObject("Channel " + i);
                childGO.transform.parent = go.transform;
                _channels[i] = new SoundChannel(childGO.AddComponent<AudioSource>());
            }
        }

        public void Update()
        {
            for (int i = 0; i < _channels.Length; i++)
                _channels[i].Update();
        }

        /// <summary>
        /// Plays the intro and then the loop on the same channel; the callback runs when the intro
        /// ends.
        /// </summary>
        public SoundChannel Play(PropVO intro, PropVO loop, float introOffset, System.Action introFinishedCallback)
        {
            if (intro == null || paused)
                return null;
            SoundChannel channel = GetFreeChannel(intro);
            if (channel != null)
                channel.Play(intro, loop, introOffset, introFinishedCallback, Vector3.zero, null);
            return channel;
        }


        public SoundChannel Play(PropVO sound)
        {
            if (sound == null || paused)
                return null;
            SoundChannel channel = GetFreeChannel(sound);
            if (channel != null)
            {
                channel.Play(sound, null, 0, null, Vector3.zero, null);
            }
            return channel;
        }

        /// <summary>
        /// Same as Play(PropVO) but ignores the paused flag, so it can start a sound while the
        /// group is paused.
        /// </summary>
        public SoundChannel PlayPause(PropVO sound)
        {
            if (sound == null)
                return null;
            SoundChannel channel = GetFreeChannel(sound);
            if (channel != null)
            {
                channel.Play(sound, null, 0, null, Vector3.zero, null);
            }
            return channel;
        }
        public SoundChannel Play(PropVO sound , System.Action callback)
        {
            if (sound == null || paused)
                return null;
            SoundChannel channel = GetFreeChannel(sound);
            if (channel != null)
                channel.Play(sound, null, 0, callback, Vector3.zero, null);
            return channel;
        }
        public SoundChannel Play(PropVO sound , Vector3 position)
        {
            if (sound == null || paused)
                return null;
            SoundChannel channel = GetFreeChannel(sound);
            if (channel != null)
                channel.Play(sound, null, 0, null, position, null);
            return channel;
        }
        public SoundChannel Play(PropVO sound , Transform transformToFollow)
        {
            if (sound == null || paused)
                return null;
            SoundChannel channel = GetFreeChannel(sound);
            if (channel != null)
                channel.Play(sound, null, 0, null, Vector3.zero, transformToFollow);
            return channel;
        }

        /// <summary>
        /// Starts the sound through Play(sound), so a full pool returns null before any fade
        /// begins.
        /// </summary>
        public SoundChannel FadeIn(PropVO sound, float time, System.Action completeCallback)
        {
            if (sound == null || paused)
                return null;

            // The callback is passed to the fade alone, so it fires once, when the fade ends or
            // when the clip ends before it.
            SoundChannel channel = Play(sound);
            if (channel != null)
            {
                channel.FadeIn(time, completeCallback);
            }

            return channel;
        }

        /// <summary>
        /// Only the lowest-index channel holding this sound is faded; other channels playing it
        /// keep going.
        /// </summary>
        public SoundChannel FadeOut(PropVO sound, float time, System.Action completeCallback)
        {
            if (sound == null || paused)
                return null;

            for (int i = 0; i < _channels.Length; i++)
                if (_channels[i].PlayingSoundProp == sound)
                {
                    _channels[i].FadeOut(time, completeCallback);
                    return _channels[i];
                }
            return null;
        }

        /// <summary>
        /// Unlike FadeOut, this stops every channel holding the sound.
        /// </summary>
        public void Stop(PropVO sound)
        {
            if (sound == null)
                return;

            for (int i = 0; i < _channels.Length; i++)
                if (_channels[i].PlayingSoundProp == sound)
                    _channels[i].Stop();
        }

        public void StopAll()
        {
            for (int i = 0; i < _channels.Length; i++)
                _channels[i].Stop();
        }

        public void PauseAll()
        {
            paused = true;
            for (int i = 0; i < _channels.Length; i++)
                _channels[i].Pause();
        }

        public void ResumeAll()
        {
            paused = false;
            for (int i = 0; i < _channels.Length; i++)
                _channels[i].Resume();
        }

        public void FadeOutAll(float time)
        {
            for (int i = 0; i < _channels.Length; i++)
                _channels[i].FadeOut(time);
        }

        /// <summary>
        /// Any non-idle channel counts, including paused and fading ones.
        /// </summary>
        public bool IsPlaying()
        {
            for (int i = 0; i < _channels.Length; i++)
            {
                if (!_channels[i].Available)
                    return true;
            }
            return false;
        }

        public bool IsPlayingSound(PropVO sound)
        {
            if (sound == null)
                return false;
            for (int i = 0; i < _channels.Length; i++)
            {
                if (_channels[i].PlayingSoundProp == sound)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Unlike IsPlaying(), only a channel in Playing mode counts, so fading or paused ones are
        /// skipped.
        /// </summary>
        public SoundChannel GetFirstPlayingChannel()
        {
            for (int i = 0; i < _channels.Length; i++)
                if (_channels[i].IsPlaying)
                    return _channels[i];
            return null;
        }

        /// <summary>
        /// Example: with all channels busy, a new sound of priority 5 first looks for a reusable
        /// channel below 5, such as a one-shot of priority 3, then for a reusable one at 5; a
        /// looping channel or one with a pending callback is never taken. A channel that is taken
        /// is stopped and returned Idle for the caller to play on.
        /// </summary>
        private SoundChannel GetFreeChannel(PropVO sp)
        {
            for (int i = 0; i < _channels.Length; i++)
            {
                if (_channels[i].Available)
                    return _channels[i];
            }
            for (int i = 0; i < _channels.Length; i++)
            {
                if (sp.priority > _channels[i].PlayingSoundProp.priority)
                {
                    if (_channels[i].CanBeReused)
                    {
                        _channels[i].Stop();
                        return _channels[i];
                    }
                }
            }
            for (int i = 0; i < _channels.Length; i++)
            {
                if (sp.priority == _channels[i].PlayingSoundProp.priority)
                {
                    if (_channels[i].CanBeReused)
                    {
                        _channels[i].Stop();
                        return _channels[i];
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Stops every channel; the paused flag is left as it is.
        /// </summary>
        public void Clear()
        {
            StopAll();
        }
    }
}
