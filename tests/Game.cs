using System;
using System.Collections.Generic;
using System.Net;
using System.Threading;
using System.Windows.Forms;
using Xunit;

// Every page here shares the game's static state and the host's port, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Little_Strike.Tests
{
    /// <summary>
    /// Opens game pages in windows of their own, as the start page does, and runs their message
    /// loop and game ticks until a condition holds.
    /// </summary>
    static class Game
    {
        static List<MainPage> opened = new List<MainPage>();

        static Game()
        {
            Sound.initSound();
        }

        /// <summary>
        /// A null host hosts the game, as the start page's Host button does.
        /// </summary>
        public static MainPage open(string name, IPAddress host = null)
        {
            WrapperForm wrapper = new WrapperForm();
            MainPage page = new MainPage(name, host);
            wrapper.changePage(page);
            wrapper.Show();
            opened.Add(page);
            pump(() => page.socket != null);
            return page;
        }

        /// <summary>
        /// A page that is never shown: it has no socket, and takes messages only from the test.
        /// </summary>
        public static MainPage unshown(string name)
        {
            return new MainPage(name, null);
        }

        public static void close(params MainPage[] pages)
        {
            foreach (MainPage page in pages)
            {
                page.TopLevelControl.Dispose();
                opened.Remove(page);
            }
        }

        /// <summary>
        /// Closes what a test left open, joiners before hosts, so that the next test can host.
        /// </summary>
        public static void closeAll()
        {
            opened.Reverse();
            close(opened.ToArray());
        }

        public static bool pump(Func<bool> done, int ms = 5000)
        {
            DateTime end = DateTime.Now.AddMilliseconds(ms);
            while (!done())
            {
                if (DateTime.Now > end)
                {
                    return false;
                }
                Application.DoEvents();
                Thread.Sleep(5);
            }
            return true;
        }

        public static void spawn(MainPage page, int team, int spec, int weapon)
        {
            page.comboBox_team.SelectedIndex = team;
            page.comboBox_spec.SelectedIndex = spec;
            page.comboBox_weapon.SelectedIndex = weapon;
            page.button_spawn.PerformClick();
        }

        /// <summary>
        /// Puts the player's hit box inside tile (column, row) of the map.
        /// </summary>
        public static void place(MainPage page, int column, int row)
        {
            page.player._x = column * 40 + 5;
            page.player._y = row * 40 + 5;
        }

        /// <summary>
        /// Hands the page another player, alive and in play, as its PLAYER message does.
        /// </summary>
        public static void addPlayer(MainPage page, int id, string name, bool blue)
        {
            page.handleMessage(MainPage.PLAYER, id, name + ";" + blue + ";True;False;0;0;0;False");
        }

        public static Unit unit(MainPage page, int id)
        {
            Unit u;
            Unit.getUnitById(id, page.units, out u);
            return u;
        }
    }
}
