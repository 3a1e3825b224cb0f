using System;

// A stand-in for Windows Media Player's WMPLib, which does not exist on these machines and has no
// sound device to play to. It keeps only what Sound calls: URL, settings.volume, controls.play()
// and controls.stop(), and the PlayStateChange event. Nothing is heard: play() reports 3
// (playing) and, with no device to wait for, 1 (stopped) at once; stop() reports 1.
namespace WMPLib
{
    public delegate void PlayStateChangeHandler(int NewState);

    public class WindowsMediaPlayer
    {
        public string URL { get; set; }
        public Settings settings { get; private set; }
        public Controls controls { get; private set; }
        public event PlayStateChangeHandler PlayStateChange;

        public WindowsMediaPlayer()
        {
            settings = new Settings();
            controls = new Controls(this);
        }

        internal void report(int state)
        {
            if (PlayStateChange != null)
            {
                PlayStateChange(state);
            }
        }
    }

    public class Settings
    {
        public int volume { get; set; } = 100;
    }

    public class Controls
    {
        private readonly WindowsMediaPlayer player;

        internal Controls(WindowsMediaPlayer player)
        {
            this.player = player;
        }

        public void play()
        {
            player.report(3);
            player.report(1);
        }

        public void stop()
        {
            player.report(1);
        }
    }
}
