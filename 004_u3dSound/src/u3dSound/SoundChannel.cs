/*
 * Wraps one AudioSource as a reusable channel driven by a state machine of Idle, Playing, Paused,
 * FadingIn and FadingOut. Play starts an intro sound with an optional loop sound after it, and the
 * owner must call Update every frame to follow a transform, switch from intro to loop, ramp fade
 * volumes and return the channel to Idle when audio stops. Fades are timed with real time since
 * startup, so they ignore time scale, and time spent paused is excluded on resume. Output volume
 * is the channel volume times the sound's own volume, scaled further during fades.
 */
using UnityEngine;

namespace u3dSound
{
    public class SoundChannel
    {
        private enum SoundChannelMode
        {
            Idle,
            Playing,
            Paused,
            FadingOut,
            FadingIn
        }

        private PropVO intro;
        /// <summary>
        /// Runs once when the intro stops playing, whether or not a loop follows; it is cleared
        /// before it is invoked.
        /// </summary>
        private System.Action introFinishedCallback;
        private bool introPlayed;
        private PropVO loop;
        private System.Action fadeCompleteCallback;
        private float fadeInitialTime;
        private float fadeDuration;

        private AudioSource audio;
        private Transform audioTransform;
        private PropVO playingSoundProp;
        private Transform transformToFollow;
        private SoundChannelMode mode = SoundChannelMode.Idle;
        private float volume = 1;
        /// <summary>
        /// Mode to restore on Resume, so a paused fade continues as a fade.
        /// </summary>
        private SoundChannelMode modePrevPause;
        private float pauseTime;

        public float Volume
        {
            get
            {
                return volume;
            }
            set
            {
                volume = value;
                // In Idle or fading modes only the stored value changes; fades read it each frame
                // and the next Play applies it.
                if (mode == SoundChannelMode.Playing || mode == SoundChannelMode.Paused)
                    audio.volume = volume * playingSoundProp.volume;
            }
        }

        public bool IsPlaying
        {
            get
            {
                return mode == SoundChannelMode.Playing;
            }
        }

        public bool Available
        {
            get
            {
                return mode == SoundChannelMode.Idle;
            }
        }

        public bool CanBeReused
        {
            get
            {
                // A channel can be taken over when it holds no sound, or a non-looping sound with
                // no pending intro or fade callback; && binds tighter than ||, so the null check
                // alone is enough.
                return playingSoundProp == null || !playingSoundProp.loop && introFinishedCallback == null && fadeCompleteCallback == null;
            }
        }

        public PropVO PlayingSoundProp
        {
            get
            {
                return playingSoundProp;
            }
        }

        /// <summary>
        /// Prepares the source for pooled use: linear rolloff, no auto-play, and disabled until
        /// PlaySoundInternal enables it.
        /// </summary>
        public SoundChannel(AudioSource audio)
        {
            this.audio = audio;
            this.audio.rolloffMode = AudioRolloffMode.Linear;
            audioTransform = audio.transform;
            this.audio.playOnAwake = false;
            this.audio.enabled = false;
        }

        public void Play(PropVO intro, PropVO loop, float introOffset, System.Action introFinishedCallback, Vector3 position, Transform transformToFollow)
        {
            // A sound whose clip cannot be loaded leaves the channel untouched, still in its
            // previous mode.
            if (intro == null || !intro.GetAudioClip())
                return;

            if (!audio)
                return;

            this.loop = loop;
            this.transformToFollow = transformToFollow;
            if (transformToFollow)
            {
                audioTransform.position = transformToFollow.position;
                audio.spatialBlend = 1.0f;
            }
            else
            {
                // The position counts only when some component exceeds 0.1, e.g. (5, 0, 0) plays
                // in 3D, while Vector3.zero, which the group passes for non-positional sounds,
                // plays 2D at the origin.
                if (position.x > 0.1f || position.y > 0.1f || position.z > 0.1f)
                {
                    audioTransform.position = position;
                    audio.spatialBlend = 1.0f;
                }
                else
                {
                    audio.spatialBlend = 0.0f;
                    audioTransform.position = Vector3.zero;
                }
            }

            this.intro = intro;
            if (introFinishedCallback != null)
                this.introFinishedCallback = introFinishedCallback;
            else
                this.introFinishedCallback = null;
            introPlayed = false;
            PlaySoundInternal(intro, introOffset);

            mode = SoundChannelMode.Playing;
        }
        /// <summary>
        /// Resets all play state and returns to Idle; disabling the source lets PlaySoundInternal
        /// tell a fresh start from a restart.
        /// </summary>
        public void Stop()
        {
            if (!audio)
                return;

            audio.Stop();
            this.audio.enabled = false;
            audio.clip = null;

            intro = null;
            loop = null;
            transformToFollow = null;
            playingSoundProp = null;
            introFinishedCallback = null;
            fadeCompleteCallback = null;
            mode = SoundChannelMode.Idle;
        }

        /// <summary>
        /// Ignored when already paused or idle, so a second Pause cannot overwrite the saved mode
        /// with Paused.
        /// </summary>
        public void Pause()
        {
            if (!audio)
                return;
            if (mode == SoundChannelMode.Paused || mode == SoundChannelMode.Idle)
                return;
            modePrevPause = mode;
            pauseTime = Time.realtimeSinceStartup;
            audio.Pause();
            mode = SoundChannelMode.Paused;
        }
        public void Resume()
        {
            if (mode != SoundChannelMode.Paused)
                return;
            mode = modePrevPause;
            // The paused time does not count toward a fade.
            fadeInitialTime += Time.realtimeSinceStartup - pauseTime;
            audio.Play();
        }

        public void FadeOut(float time)
        {
            FadeOut(time, null);
        }
        /// <summary>
        /// Starts from the full channel volume and lets Update ramp toward 0; clearing the intro
        /// callback means a fading channel never fires it.
        /// </summary>
        public void FadeOut(float time, System.Action completeCallback)
        {
            if (mode == SoundChannelMode.Idle)
                return;

            if (!audio)
                return;

            audio.volume = volume * playingSoundProp.volume;
            fadeDuration = time;
            fadeInitialTime = Time.realtimeSinceStartup;
            fadeCompleteCallback = completeCallback;
            introFinishedCallback = null;

            mode = SoundChannelMode.FadingOut;
        }


        public void FadeIn(float time)
        {
            FadeIn(time, null);
        }
        /// <summary>
        /// The mode is not checked, so SoundGroup calls this right after Play; the source is muted
        /// at once and Update raises it over time seconds.
        /// </summary>
        public void FadeIn(float time , System.Action completeCallback)
        {
            if (!audio)
                return;

            audio.volume = 0;
            fadeDuration = time;
            fadeInitialTime = Time.realtimeSinceStartup;
            fadeCompleteCallback = completeCallback;

            mode = SoundChannelMode.FadingIn;
        }

        public void Update()
        {
            if (mode == SoundChannelMode.Idle)
                return;

            switch (mode)
            {
                case (SoundChannelMode.Playing):
                    UpdatePlaying();
                    break;

                case (SoundChannelMode.FadingOut):
                    UpdateFadingOut();
                    break;

                case (SoundChannelMode.FadingIn):
                    UpdateFadingIn();
                    break;
            }
        }

        private bool UpdatePlaying()
        {
            bool stopped = false;
            // Stop clears the fade callback, so it is kept to run if the clip ends during a fade.
            System.Action tmpFadeCompleteCallback = fadeCompleteCallback;

            if (transformToFollow)
                audioTransform.position = transformToFollow.position;

            if (!introPlayed)
            {
                // An intro with loop set never reaches this, since its source keeps playing.
                if (!audio.isPlaying)
                {
                    introPlayed = true;
                    System.Action tmpIntroFinishedCallback = introFinishedCallback;
                    introFinishedCallback = null;
                    // A loop sound whose clip fails to load ends the channel instead.
                    if (loop != null && loop.GetAudioClip())
                    {
                        PlaySoundInternal(loop, 0f);
                    }
                    else
                    {
                        Stop();
                        stopped = true;
                    }

                    // The intro callback runs after the switch or Stop, so it sees the channel
                    // already playing the loop or Idle.
                    if (tmpIntroFinishedCallback != null) { tmpIntroFinishedCallback(); }
                }
            }

            if (!audio.isPlaying)
            {
                Stop();
                stopped = true;
            }

            if (stopped && tmpFadeCompleteCallback != null) { tmpFadeCompleteCallback(); }

            // True once the channel has stopped; the fade code then skips touching the cleared
            // channel.
            return stopped;
        }

        /// <summary>
        /// Example: channel volume 1, sound volume 0.5, duration 2 s, 0.5 s in gives Lerp(1, 0,
        /// 0.25) = 0.75 and a source volume of 0.375.
        /// </summary>
        private void UpdateFadingOut()
        {
            if (UpdatePlaying())
                return;

            float t = Time.realtimeSinceStartup - fadeInitialTime;
            if (t < fadeDuration)
            {
                audio.volume = Mathf.Lerp(volume, 0f, t / fadeDuration) * playingSoundProp.volume;
            }
            else
            {
                // The callback is taken before Stop clears it and runs with the channel already
                // Idle.
                audio.volume = 0;
                System.Action tmpFadeCompleteCallback = fadeCompleteCallback;
                fadeCompleteCallback = null;
                Stop();
                if (tmpFadeCompleteCallback != null) { tmpFadeCompleteCallback(); }
            }
        }

        /// <summary>
        /// Ramps from 0 to the channel volume; a duration of 0 completes on the first update,
        /// setting full volume and returning to Playing before the callback runs.
        /// </summary>
        private void UpdateFadingIn()
        {
            if (UpdatePlaying())
                return;

            float t = Time.realtimeSinceStartup - fadeInitialTime;
            if (t < fadeDuration)
            {
                audio.volume = Mathf.Lerp(0f, volume, t / fadeDuration) * playingSoundProp.volume;
            }
            else
            {
                audio.volume = volume * playingSoundProp.volume;
                mode = SoundChannelMode.Playing;
                System.Action tmpFadeCompleteCallback = fadeCompleteCallback;
                fadeCompleteCallback = null;
                if (tmpFadeCompleteCallback != null) { tmpFadeCompleteCallback(); }
            }
        }

        /// <summary>
        /// An enabled source is stopped before the clip is swapped, while a disabled one, as after
        /// Stop or construction, is enabled; pitch and Doppler are reset each time because the
        /// source is reused across sounds.
        /// </summary>
        private void PlaySoundInternal(PropVO sp, float offset)
        {
            playingSoundProp = sp;

            if (this.audio.enabled)
                this.audio.Stop();
            else
                this.audio.enabled = true;

            audio.clip = sp.GetAudioClip();
            audio.loop = sp.loop;
            audio.volume = volume * sp.volume;
            audio.pitch = 1.0f;
            audio.dopplerLevel = 0f;
            audio.minDistance = sp.minDistance;
            audio.maxDistance = sp.maxDistance;
            // An offset at or past the clip's length, e.g. 12 s into a 10 s clip, starts from 0
            // instead.
            if (offset < audio.clip.length)
                audio.time = offset;
            else
                audio.time = 0;
            audio.Play();
        }
    }
}
