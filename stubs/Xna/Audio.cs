// Stand-in for the Microsoft XNA Framework 3.1 (Microsoft.Xna.Framework.Audio): no sound is made.
// The engine and the banks need their files, as XNA does; cues and categories keep their state.
using System;
using System.Collections.Generic;
using System.IO;

namespace Microsoft.Xna.Framework.Audio
{
    public enum AudioStopOptions { AsAuthored, Immediate }

    public class AudioEngine
    {
        private Dictionary<string, AudioCategory> _categories = new Dictionary<string, AudioCategory>();

        public AudioEngine(string settingsFile)
        {
            RequireFile(settingsFile);
        }

        /// <summary>
        /// Paths are taken relative to the program's folder.
        /// </summary>
        internal static void RequireFile(string path)
        {
            if (!File.Exists(Path.Combine(AppContext.BaseDirectory, path)))
            {
                throw new FileNotFoundException("Audio file not found.", path);
            }
        }

        /// <summary>
        /// Empty in this stub, so nothing advances between frames; XNA's Update moves the engine's
        /// state on each frame.
        /// </summary>
        public void Update() { }

        public AudioCategory GetCategory(string name)
        {
            if (!_categories.ContainsKey(name))
            {
                _categories[name] = new AudioCategory();
            }
            return _categories[name];
        }
    }

    public class AudioCategory
    {
        public float Volume { get; private set; }

        internal AudioCategory()
        {
            Volume = 1;
        }

        public void SetVolume(float volume)
        {
            Volume = volume;
        }
    }

    public class WaveBank
    {
        public WaveBank(AudioEngine audioEngine, string nonStreamingWaveBankFilename)
        {
            AudioEngine.RequireFile(nonStreamingWaveBankFilename);
        }
    }

    public class SoundBank
    {
        public SoundBank(AudioEngine audioEngine, string filename)
        {
            AudioEngine.RequireFile(filename);
        }

        public Cue GetCue(string name)
        {
            return new Cue();
        }

        public void PlayCue(string name)
        {
            GetCue(name).Play();
        }
    }

    /// <summary>
    /// A cue plays until it is stopped.
    /// </summary>
    public class Cue
    {
        public bool IsPlaying { get; private set; }
        public bool IsPaused { get; private set; }
        public bool IsStopped { get; private set; }

        internal Cue() { }

        public void Play()
        {
            IsPlaying = true;
        }

        public void Pause()
        {
            if (IsPlaying)
            {
                IsPlaying = false;
                IsPaused = true;
            }
        }

        public void Resume()
        {
            if (IsPaused)
            {
                IsPaused = false;
                IsPlaying = true;
            }
        }

        /// <summary>
        /// The option is ignored: the cue always stops at once, whereas XNA's AsAuthored lets it
        /// end as authored.
        /// </summary>
        public void Stop(AudioStopOptions options)
        {
            IsPlaying = false;
            IsPaused = false;
            IsStopped = true;
        }
    }
}
