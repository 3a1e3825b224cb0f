/*
 * Checks what specializations do: the NINJA's invisibility seen over the network, covert shots
 * hidden by side, a MEDIC's heal, spawn-floor healing, and the health, speed and damage changes of
 * several specs. Two more check the crash log and the pool of sound-effect players.
 * Specialization.playerSpec is static, so tests that call Specialization directly set it first.
 */
using System;
using System.IO;
using System.Net;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace Little_Strike.Tests
{
    public class SpecializationTests : IDisposable
    {
        public void Dispose()
        {
            Game.closeAll();
        }

        // The NINJA joins last: Specialization sends 11 through MainPage.theSocket, which is the
        // socket of the page that opened last.
        [Fact]
        public void aNinjasInvisibilityReachesTheOthers()
        {
            MainPage host = Game.open("Host");
            MainPage ninja = Game.open("Ninja", IPAddress.Loopback);
            Assert.True(Game.pump(() => host.units.Count == 2));
            Game.spawn(ninja, 0, Specialization.NINJA, 0);
            Unit seen = Game.unit(host, ninja.player.ID);
            // D3 toggles invisibility; the ninja's own flag changes at once and the host's copy
            // follows over the network.
            ninja.MainPage_KeyDown(ninja, new KeyEventArgs(Keys.D3));
            Assert.True(ninja.player.isInvisible);
            Assert.Equal(80, ninja.player.health, 0);
            Assert.True(Game.pump(() => seen.isInvisible));
            ninja.MainPage_KeyDown(ninja, new KeyEventArgs(Keys.D3));
            Assert.True(Game.pump(() => !seen.isInvisible));
        }

        [Fact]
        public void covertShotsAreHiddenFromTheOtherTeamOnly()
        {
            MainPage page = Game.unshown("Blue");
            Game.addPlayer(page, 1, "Mate", true);
            Game.addPlayer(page, 2, "Foe", false);
            // The first field marks a covert shot, and an enemy's covert shot leaves no trace on
            // this blue page.
            page.handleMessage(MainPage.SHOT, 2, "1;10;10;50;50");
            Assert.Empty(page.traces);
            page.handleMessage(MainPage.SHOT, 1, "1;10;10;50;50");
            page.handleMessage(MainPage.SHOT, 2, "0;10;10;50;50");
            // A teammate's covert shot and an enemy's plain shot both draw a trace.
            Assert.Equal(2, page.traces.Count);
            page.Dispose();
        }

        [Fact]
        public void aMedicsShotHealsATeammateWithABluePlus()
        {
            MainPage page = Game.unshown("Blue");
            page.player.inPlay = true;
            page.player.isDead = false;
            Game.addPlayer(page, 1, "Medic", true);
            Specialization.playerSpec = Specialization.TROOPER;
            page.player.health = 50;
            // Target -1 is this page's own player and the negative damage heals it; even as a
            // TROOPER it gets the full 20, going from 50 to 70.
            page.handleMessage(MainPage.HIT, 1, "-1;-20");
            Assert.Equal(70, page.player.health);
            Ouch ouch = Assert.Single(page.ouches);
            Assert.Equal("+20", ouch.dmg);
            Assert.Equal(System.Drawing.Color.Blue, ouch.colorOuch);
            page.Dispose();
        }

        [Fact]
        public void onlyTheOwnSpawnFloorRestoresHealth()
        {
            MainPage page = Game.open("Medic");
            // Team index 0 spawns on team 1's floor, where health climbs back each tick to 100 and
            // no further.
            Game.spawn(page, 0, Specialization.MEDIC, 0);
            page.player.health = 50;
            Assert.True(Game.pump(() => page.player.health == 100));
            Game.pump(() => false, 300);
            Assert.Equal(100, page.player.health);

            System.Drawing.Point red = Maps.spawnList[1][0];
            // spawnList slot 1 is team 2's floor, which does not heal a team 1 player.
            Game.place(page, red.X, red.Y);
            page.player.health = 50;
            Game.pump(() => false, 300);
            Assert.Equal(50, page.player.health);
        }

        [Fact]
        public void anUnhandledExceptionIsLoggedAndTheGameGoesOn()
        {
            CrashDebugger.setup("CrashLog-test");
            string log = Path.Combine(Directory.GetCurrentDirectory(), "CrashLog-test.txt");
            File.Delete(log);
            MainPage.UnhandledThreadExceptionHandler(null, new ThreadExceptionEventArgs(new InvalidOperationException("boom")));
            // The log begins with the exception's ToString, its type and message.
            Assert.StartsWith("System.InvalidOperationException: boom", File.ReadAllText(log));
        }

        [Fact]
        public void anEffectsPlayerRejoinsItsPoolAndMutingSilencesIt()
        {
            // Touching Game runs its static constructor, which calls Sound.initSound before any
            // effect plays.
            Game.unshown("Listener").Dispose();
            Sound.playSFX(Sound.SFX_CLICK, 40);
            // WindowsMediaPlayer.play reports playing, then stopped, before it returns, so by this
            // assert the one player used is back in the click pool at volume 40.
            Assert.Equal(40, Assert.Single(Sound.AvailSFX_CLICK).settings.volume);
            Sound.Mute();
            Sound.playSFX(Sound.SFX_CLICK, 70);
            Sound.Unmute();
            // While muted, playSFX leaves the pooled player's volume at 40.
            Assert.Equal(40, Sound.AvailSFX_CLICK[0].settings.volume);
        }

        [Fact]
        public void specializationsChangeHealthAndSpeedAsTheirDescriptionsSay()
        {
            Unit u = new Unit(0, 0, MainPage.defaultSpeed, 40, true, "S");
            Specialization.playerSpec = -1;
            // Each spec sets health and speed from the defaults, not from the spec before: BRUTE's
            // 0.9 follows CHEM_ADDICT's 0.7 without compounding.
            Specialization.spec(Specialization.TROOPER, u);
            Assert.Equal(130, u.maxHealth);
            Specialization.spec(Specialization.FIREBRAND, u);
            Assert.Equal(50, u.maxHealth);
            Assert.Equal(50, u.health);
            Assert.Equal(MainPage.defaultSpeed * 1.6f, u.speed);
            Specialization.spec(Specialization.CHEM_ADDICT, u);
            Assert.Equal(250, u.maxHealth);
            Assert.Equal(MainPage.defaultSpeed * 0.7f, u.speed);
            Specialization.spec(Specialization.BRUTE, u);
            Assert.Equal(100, u.maxHealth);
            Assert.Equal(MainPage.defaultSpeed * 0.9f, u.speed);
            u.health = 50;
            // After BRUTE, one constantEffect call adds 0.115, taking 50 to 50.115.
            Specialization.constantEffect(u);
            Assert.Equal(50.115, u.health, 3);
        }

        [Fact]
        public void specializationsChangeTheDamageDealtAndTaken()
        {
            Unit u = new Unit(0, 0, MainPage.defaultSpeed, 40, true, "S");
            int dmg = 20;
            Specialization.playerSpec = Specialization.TROOPER;
            Specialization.hitBy(false, 10, u);
            Specialization.hitBy(false, 3, u);
            Specialization.hitBy(true, 10, u);
            // As a TROOPER, hits of 10, 3 and 10 cost 17 in all instead of 23.
            Assert.Equal(83, u.health);

            Specialization.playerSpec = Specialization.MEDIC;
            Specialization.damageMod(true, ref dmg);
            // A MEDIC's damage with the true flag, a teammate's, turns negative.
            Assert.Equal(-20, dmg);
            Specialization.hitBy(true, dmg, u);
            // Hit by that -20, health goes from 83 to 93, a gain of only 10.
            Assert.Equal(93, u.health);

            Specialization.playerSpec = Specialization.VANGUARD;
            u.health = 100;
            Specialization.hitBy(false, 20, u);
            Assert.Equal(85, u.health);
            Specialization.hitBy(true, 20, u);
            // A VANGUARD loses 15 to a false-flag hit of 20 but 35 to a true-flag one.
            Assert.Equal(50, u.health);

            Specialization.playerSpec = Specialization.COVERT_OPS;
            dmg = 20;
            double range = 100;
            Specialization.damageMod(false, ref dmg);
            Specialization.ModRange(ref range);
            Assert.Equal(19, dmg);
            // COVERT_OPS trades damage for range: 20 drops to 19 and range 100 grows to 105.
            Assert.Equal(105, range, 6);
        }
    }
}
