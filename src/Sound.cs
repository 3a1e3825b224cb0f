/*
 * Plays the game's audio through Windows Media Player objects: one player for music, plus a pool
 * of idle players for each effect. playSFX takes players from a pool, and they return to it on a
 * state change. initSound must run first, since it builds the pools and the music player the other
 * methods use. initGameBGM fades the menu theme out on a timer and then starts the battle theme.
 * Muting stops the music and skips new effects, while Sound instances only carry an effect ID and
 * volume for playSFX.
 */
using System;
using System.Collections.Generic;
using WMPLib;
using System.Windows.Forms;
using System.IO;

namespace Little_Strike
{
    class Sound
    {
        public static WindowsMediaPlayer BGMPlayer { get; set; }

        /// <summary>
        /// This is a Forms timer, so Tick runs on the UI thread.
        /// </summary>
        private static Timer timer_transition = new Timer();

        //temporary music fade out timer code
        public static void initGameBGM()
        {
            //do a fade transition
            timer_transition.Interval = 33;
            // At 33 ms per tick and one volume step per tick, a volume of 50 fades out in about
            // 1.65 s.
            timer_transition.Tick += timer_fadeOut_Tick;
            timer_transition.Start();
        }

        /// <summary>
        /// Volume the battle theme starts at after the fade.
        /// </summary>
        static int fadeToVolume = 25;

        private static void timer_fadeOut_Tick(Object sender, EventArgs e)
        {
            if (BGMPlayer.settings.volume > 0)
            {
                BGMPlayer.settings.volume--;
            }
            else if (!isMuted)
            {
                // Disposing stops the timer, so the switch to the battle theme happens once. While
                // muted the timer goes on, and the switch comes with the first tick after Unmute.
                timer_transition.Dispose();
                BGMPlayer.controls.stop();
                //transition to another song
                BGMPlayer.settings.volume = fadeToVolume;
                String path = Path.GetFullPath(Directory.GetCurrentDirectory() + "\\Resources\\steps-to-war.wav");
                BGMPlayer.URL = path;
                BGMPlayer.controls.play();
            }
        }

        /// <summary>
        /// Runs once when the program starts: fills each effect's pool with its players, each
        /// handing its PlayStateChange to Sound_PlayStateChange with its own pool, then plays the
        /// menu theme.
        /// </summary>
        public static void initSound()
        {
            AvailSFX_CLICK = initSFX(noOfSFX_CLICK, "click");
            AvailSFX_FIRE = initSFX(noOfSFX_FIRE, "fire");
            AvailSFX_HURT = initSFX(noOfSFX_HURT, "hurt");
            AvailSFX_RELOAD = initSFX(noOfSFX_RELOAD, "reload");
            BGMPlayer = new WindowsMediaPlayer();
            BGMPlayer.URL = Path.GetFullPath(Directory.GetCurrentDirectory() + "\\Resources\\menu-theme.wav");
            BGMPlayer.controls.play();
        }

        private static List<WindowsMediaPlayer> initSFX(int noOfSFX, String name)
        {
            List<WindowsMediaPlayer> sfxList = new List<WindowsMediaPlayer>();
            for (int i = 0; i < noOfSFX; i++)
            {
                WindowsMediaPlayer wmp = new WindowsMediaPlayer();
                wmp.URL = Path.GetFullPath(Directory.GetCurrentDirectory() + "\\Resources\\" + name + ".wav");
                // The lambda captures this iteration's wmp and this call's sfxList, so each player
                // returns to its own pool.
                wmp.PlayStateChange += (NewState) => Sound_PlayStateChange(NewState, wmp, sfxList);
                sfxList.Add(wmp);
            }
            return sfxList;
        }

        #region SFX

        //no of voices for each sfx: 
        private const int noOfSFX_CLICK = 1;
        /// <summary>
        /// Pool sizes cap how many copies of an effect can sound at once. Up to 16 shots overlap,
        /// and a 17th is dropped.
        /// </summary>
        private const int noOfSFX_FIRE = 16;
        private const int noOfSFX_HURT = 5;
        private const int noOfSFX_RELOAD = 1;
        /// <summary>
        /// IDs passed to playSFX; any other ID plays nothing.
        /// </summary>
        public const int SFX_CLICK = 0;
        public const int SFX_FIRE = 1;
        public const int SFX_HURT = 2;
        public const int SFX_RELOAD = 3;

        //for random sound generator: not used
        static Random rand = new Random();

        internal static List<WindowsMediaPlayer> AvailSFX_CLICK;
        static List<WindowsMediaPlayer> AvailSFX_FIRE;
        static List<WindowsMediaPlayer> AvailSFX_HURT;
        static List<WindowsMediaPlayer> AvailSFX_RELOAD;

        public static bool isMuted = false;
        /// <summary>
        /// State 1 appends the player to the end of its pool. playSFX takes from the front, so idle
        /// players are reused in the order they came back.
        /// </summary>
        private static void Sound_PlayStateChange(int NewState, WindowsMediaPlayer sender, List<WindowsMediaPlayer> sfxList)
        {
            switch (NewState)
            {
                case 1:
                    {
                        sfxList.Add(sender);
                        break;
                    }
            }
        }

        public static void playSFX(Sound s)
        {
            playSFX(s.ID, s.volume);
        }

        public static void playSFX(int soundID, int volume)
        {
            // While muted, effects are skipped, not delayed.
            if (!isMuted)
            {
                WindowsMediaPlayer currentWMP = null;
                switch (soundID)
                {
                    case SFX_CLICK:
                        {
                            if (AvailSFX_CLICK.Count > 0)
                                currentWMP = AvailSFX_CLICK[0];
                            else return;
                            break;
                        }
                    case SFX_FIRE:
                        {
                            if (AvailSFX_FIRE.Count > 0)
                                currentWMP = AvailSFX_FIRE[0];
                            else return;
                            break;
                        }
                    case SFX_HURT:
                        {
                            if (AvailSFX_HURT.Count > 0)
                                currentWMP = AvailSFX_HURT[0];
                            else return;
                            break;
                        }
                    case SFX_RELOAD:
                        {
                            if (AvailSFX_RELOAD.Count > 0)
                                currentWMP = AvailSFX_RELOAD[0];
                            else return;
                            break;
                        }
                }
                // Null when soundID matches none of the four IDs.
                if (currentWMP == null) return;
                currentWMP.settings.volume = volume;
                currentWMP.controls.play();
                // Once started, the player leaves its pool, so it cannot be picked again until it
                // reports state 1.
                switch (soundID)
                {
                    case SFX_CLICK:
                        {
                            AvailSFX_CLICK.RemoveAt(0);
                            break;
                        }
                    case SFX_FIRE:
                        {
                            AvailSFX_FIRE.RemoveAt(0);
                            break;
                        }
                    case SFX_HURT:
                        {
                            AvailSFX_HURT.RemoveAt(0);
                            break;
                        }
                    case SFX_RELOAD:
                        {
                            AvailSFX_RELOAD.RemoveAt(0);
                            break;
                        }
                }
            }
        }
        #endregion
        /// <summary>
        /// Stops only the music; effects already started play on.
        /// </summary>
        public static void Mute()
        {
            isMuted = true;
            BGMPlayer.controls.stop();
        }

        public static void Unmute()
        {
            isMuted = false;
            BGMPlayer.controls.play();
        }

        /// <summary>
        /// These instance members make a Sound a plain ID and volume pair for playSFX(Sound).
        /// </summary>
        public int ID
        {
            get;
            set;
        }
        public int volume
        {
            get;
            set;
        }
        public Sound() { }
        public Sound(int id, int vol)
        {
            ID = id;
            volume = vol;
        }
    }
}
