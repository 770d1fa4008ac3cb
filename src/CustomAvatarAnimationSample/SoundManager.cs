/*
 * Plays named sounds and music through one shared instance. Each name maps to one cached
 * SoundEffectInstance that sonido loads from a .wav stream on first use, and every public method
 * works on that cache.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;

namespace CustomAvatarAnimationSample
{
    /// <summary>
    /// Sounds and music of the mini-games, one instance per name, loaded the first time it is
    /// played from Content/&lt;name&gt;.wav. Music loops; sound effects play only while
    /// SoundEffectsOn.
    /// </summary>
    public class SoundManager
    {
        static SoundManager instance = new SoundManager();

        Dictionary<string, SoundEffectInstance> sonidos = new Dictionary<string, SoundEffectInstance>();

        public bool SoundEffectsOn = true;

        public static SoundManager Instance
        {
            get { return instance; }
        }

        SoundEffectInstance sonido(string name)
        {
            SoundEffectInstance s;
            // On a miss the file is read and cached; if opening or decoding throws, nothing is
            // added, so the next call tries again.
            if (!sonidos.TryGetValue(name, out s))
            {
                using (Stream stream = TitleContainer.OpenStream(Path.Combine("Content", name + ".wav")))
                    s = SoundEffect.FromStream(stream).CreateInstance();
                sonidos.Add(name, s);
            }
            return s;
        }

        public void Play(string name)
        {
            if (SoundEffectsOn)
            {
                SoundEffectInstance s = sonido(name);
                // One instance per name cannot overlap itself, so a sound already playing restarts
                // from its beginning.
                s.Stop();
                s.Play();
            }
        }

        public void PlayMusic(string name)
        {
            SoundEffectInstance s = sonido(name);
            // Music already playing is left alone, so calling this every frame does not restart
            // it.
            if (s.State != SoundState.Playing)
            {
                s.IsLooped = true;
                s.Play();
            }
        }

        public bool IsPlaying(string name)
        {
            SoundEffectInstance s;
            // A name never played gives false without being loaded.
            return sonidos.TryGetValue(name, out s) && s.State == SoundState.Playing;
        }

        public void StopAll()
        {
            // Stopped instances stay cached for reuse.
            foreach (SoundEffectInstance s in sonidos.Values)
                s.Stop();
        }
    }
}
