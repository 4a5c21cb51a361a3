// Stands in for the Unity engine: AudioClip (length from the WAV header) and AudioSource (plays for the clip's
// length on the simulated clock; every played clip is printed through Debug.Log as "♪ name").

namespace UnityEngine
{
    public enum AudioRolloffMode { Logarithmic, Linear }

    public sealed class AudioClip : Object
    {
        public float length { get; internal set; }

        internal static AudioClip FromWav(string name, byte[] b)
        {
            AudioClip c = new AudioClip { name = name };
            int byteRate = 0, pos = 12;
            while (pos + 8 <= b.Length)
            {
                string id = System.Text.Encoding.ASCII.GetString(b, pos, 4);
                int size = System.BitConverter.ToInt32(b, pos + 4);
                if (id == "fmt " && pos + 20 <= b.Length)
                {
                    byteRate = System.BitConverter.ToInt32(b, pos + 16);
                }
                else if (id == "data" && byteRate > 0)
                {
                    // Length is the data chunk's byte count over the fmt chunk's byte rate, so
                    // 176400 bytes at 88200 bytes per second gives 2 seconds; a file with no fmt
                    // chunk before its data keeps length 0, unlike an imported Unity clip, whose
                    // length is its real duration.
                    c.length = (float)size / byteRate;
                    break;
                }
                pos += 8 + size + (size & 1);
            }
            return c;
        }
    }

    public sealed class AudioSource : Behaviour, Engine.ITicker
    {
        [SerializeField] AudioClip clipField;
        public bool loop;
        public bool playOnAwake = true;
        public float volume = 1f;
        public float pitch = 1f;
        public float dopplerLevel = 1f;
        public float minDistance = 1f;
        public float maxDistance = 500f;
        public float spatialBlend;
        public AudioRolloffMode rolloffMode;

        float playTime;
        bool playing, paused;

        public AudioClip clip { get { return clipField; } set { clipField = value; } }
        public float time { get { return playTime; } set { playTime = value; } }
        public bool isPlaying { get { return playing && !paused; } }

        public void Play()
        {
            if (!CanPlay() || clipField == null) return;
            // Play on a paused source resumes it where it was.
            if (playing && !paused) playTime = 0;
            playing = true;
            paused = false;
            Debug.Log("♪ " + clipField.name);
        }
        public void Stop() { playing = false; paused = false; playTime = 0; }
        public void Pause() { paused = true; }

        bool CanPlay()
        {
            if (isActiveAndEnabled) return true;
            Debug.LogWarning("Can not play a disabled audio source");
            return false;
        }

        internal override void EngineEnable() { if (playOnAwake && clipField != null) Play(); }
        internal override void EngineDisable() { Stop(); }

        void Engine.ITicker.Tick(float dt)
        {
            if (paused) return;
            if (!playing || clipField == null) return;
            playTime += dt * pitch;
            if (playTime < clipField.length) return;
            if (loop && clipField.length > 0) playTime %= clipField.length;
            else { playing = false; playTime = 0; }
        }
    }
}
