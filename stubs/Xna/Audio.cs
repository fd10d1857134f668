// Stand-in for the XNA Framework 3.1 XACT audio classes. No file is read and no sound is made: a
// SoundBank hands out cues by name, and a cue only records whether it is playing.
namespace Microsoft.Xna.Framework.Audio
{
    public enum AudioStopOptions { AsAuthored, Immediate }

    public class AudioEngine
    {
        public AudioEngine(string settingsFile)
        {
        }
    }

    public class WaveBank
    {
        public WaveBank(AudioEngine audioEngine, string nonStreamingWaveBankFilename)
        {
        }
    }

    public class SoundBank
    {
        public SoundBank(AudioEngine audioEngine, string filename)
        {
        }

        public Cue GetCue(string name)
        {
            return new Cue(name);
        }
    }

    /// <summary>Play makes the cue playing until Stop; nothing ends it by itself.</summary>
    public class Cue
    {
        internal Cue(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
        public bool IsPlaying { get; private set; }
        public bool IsStopped { get { return !IsPlaying; } }

        public void Play()
        {
            IsPlaying = true;
        }

        public void Stop(AudioStopOptions options)
        {
            IsPlaying = false;
        }
    }
}
