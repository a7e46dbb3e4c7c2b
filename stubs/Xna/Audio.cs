// Stand-in for XNA 4.0: sound keeps its state and settings and is not played.
namespace Microsoft.Xna.Framework.Audio
{
    /// <summary>
    /// Instances start Stopped at volume 1; Pause acts only when Playing, and Resume only when
    /// Paused.
    /// </summary>
    public enum SoundState
    {
        Playing,
        Paused,
        Stopped
    }

    public class SoundEffect
    {
        public SoundEffectInstance CreateInstance()
        {
            return new SoundEffectInstance();
        }
    }

    public class SoundEffectInstance
    {
        public SoundState State { get; private set; }
        public bool IsLooped { get; set; }
        public float Volume { get; set; }
        public float Pitch { get; set; }

        internal SoundEffectInstance()
        {
            State = SoundState.Stopped;
            Volume = 1;
        }

        public void Play()
        {
            State = SoundState.Playing;
        }

        public void Pause()
        {
            if (State == SoundState.Playing)
                State = SoundState.Paused;
        }

        public void Resume()
        {
            if (State == SoundState.Paused)
                State = SoundState.Playing;
        }

        public void Stop()
        {
            State = SoundState.Stopped;
        }
    }
}
