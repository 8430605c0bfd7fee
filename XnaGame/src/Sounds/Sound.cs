/*
 * Plays a named cue from one shared static SoundBank, which must be set before any Play. Each Play
 * fetches a new cue from the bank; replaying a sound that is still playing first stops it at once.
 * So each Sound drives at most one cue. Every sound played at least once is registered in
 * CurrentSounds, which PauseAllSounds and ResumeAllSounds walk to pause or resume them together.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Audio;

namespace XnaGame.Sounds
{
    public class Sound
    {
        private string _cuename;
        private Cue _cue;

        public Cue Cue { get { return _cue; } }

        public bool IsPlaying { get { return _cue != null && _cue.IsPlaying; } }

        /// <summary>
        /// A sound is added here on its first Play, and nothing here removes it.
        /// </summary>
        public static List<Sound> CurrentSounds = new List<Sound>();
        public static SoundBank SoundBank;


        public static void ResumeAllSounds()
        {
            foreach (var currentSound in CurrentSounds)
            {
                // Only paused cues are resumed, and only playing cues are paused, so neither
                // method touches stopped sounds.
                if (currentSound.SafeToResume)
                {
                    currentSound._cue.Resume();
                }
            }
        }

        public static void PauseAllSounds()
        {
            foreach (var currentSound in CurrentSounds)
            {
                if (currentSound.SafeToPause)
                {
                    currentSound._cue.Pause();
                }
            }
        }


        public void Play()
        {
            // A sound is registered only here, and its cue is set right after, so every registered
            // sound has a cue.
            if (!CurrentSounds.Contains(this))
            {
                CurrentSounds.Add(this);
                _cue = SoundBank.GetCue(_cuename);
                _cue.Play();
            }
            else
            {
                // Both branches fetch a new cue; the playing case also stops the old one
                // immediately, so the sound restarts from the beginning rather than overlapping
                // itself.
                if (_cue.IsPlaying)
                {
                    _cue.Stop(AudioStopOptions.Immediate);
                    _cue = SoundBank.GetCue(_cuename);
                    _cue.Play();
                }
                else
                {
                    _cue = SoundBank.GetCue(_cuename);
                    _cue.Play();
                }
            }


        }

        /// <summary>
        /// Does nothing before the first Play, since _cue is only set there.
        /// </summary>
        public void Stop()
        {
            if (_cue != null && !_cue.IsStopped)
            {
                _cue.Stop(AudioStopOptions.Immediate);
            }
        }

        /// <summary>
        /// FinishedPlaying, SafeToResume and SafeToPause all read _cue, so they need a prior Play.
        /// </summary>
        public bool FinishedPlaying
        {
            get { return _cue.IsStopped; }
        }

        public bool SafeToResume
        {
            get { return _cue.IsPaused; }
        }

        public bool SafeToPause
        {
            get { return _cue.IsPlaying; }
        }


        /// <summary>
        /// Only the name is stored; no cue is fetched until Play.
        /// </summary>
        public Sound(string cuename)
        {
            _cuename = cuename;
        }
    }
}
