/*
 * Keeps the game's sound instances in one static list, where the name "playerStep" maps to element
 * 0, and holds a shared volume level from 0 to 10 that Play scales into the instance volume.
 * PauseAll stops looped sounds and pauses the rest, so ResumeAll, which resumes only paused
 * instances, brings back only the non-looped ones.
 */
using System.Collections.Generic;

using Microsoft.Xna.Framework.Audio;

namespace Tile_Engine
{
    public static class Sounds
    {
        /// <summary>
        /// Must hold the step sound at index 0 before any "playerStep" call, or the indexing
        /// throws.
        /// </summary>
        public static List<SoundEffectInstance> sounds = new List<SoundEffectInstance>();

        public static int volume = 10;

        public static void Play(string name)
        {
            switch (name)
            {
                case "playerStep":
                    // The guard means loop and pitch are set only on the first play.
                    if (!sounds[0].IsLooped)
                    {
                        sounds[0].IsLooped = true;
                        sounds[0].Pitch = 0.7f;
                    }
                    // The 10f keeps the division in floating point: volume 5 gives 0.6 * 0.5 =
                    // 0.3, and volume 0 silences the sound.
                    sounds[0].Volume = 0.6f * (volume / 10f);
                    sounds[0].Play();
                    break;
            }
        }

        public static void Stop(string name)
        {
            switch (name)
            {
                case "playerStep":
                    sounds[0].Stop();
                    break;
            }
        }

        public static void StopAll()
        {
            foreach (SoundEffectInstance sef in sounds)
            {
                if (sef.State != SoundState.Stopped)
                    sef.Stop();
            }
        }
        public static void PauseAll()
        {
            foreach (SoundEffectInstance sef in sounds)
            {
                if (sef.State == SoundState.Playing && sef.IsLooped)
                    sef.Stop();
                else if (sef.State == SoundState.Playing)
                    sef.Pause();
            }
        }
        public static void ResumeAll()
        {
            foreach (SoundEffectInstance sef in sounds)
            {
                if (sef.State == SoundState.Paused)
                    sef.Resume();
            }
        }
        public static bool isPlaying(string name)
        {
            switch (name)
            {
                case "playerStep":
                    // A paused step sound reports false, and unknown names fall through to false
                    // below.
                    return SoundState.Playing == sounds[0].State;
            }
            return false;
        }

        public static void ChangeVolume(bool up)
        {
            if (up)
            { 
                if (volume < 10) volume++;
            }
            else
            {
                if (volume > 0) volume--;
            }
        }
    }
}
