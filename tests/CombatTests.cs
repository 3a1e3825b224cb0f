/*
 * Checks shots between a hosting and a joining page over the loopback, how a death message counts
 * as a kill, a team kill or neither, and a weapon's ammo, cooldown and reload rules. The network
 * test drives real pages through the mouse and tick handlers, and the others call handleMessage or
 * a lone EquippedWeapon directly.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Net;
using System.Windows.Forms;
using Xunit;

namespace Little_Strike.Tests
{
    public class CombatTests : IDisposable
    {
        public void Dispose()
        {
            Game.closeAll();
        }

        // Clicks on the target's centre, the view being centred on the shooter, and fires in the
        // tick that follows, before the pointer of the test's display can move the aim.
        static void shoot(MainPage shooter, MainPage target)
        {
            // Subtracting the shooter's position gives the target's offset, and adding half the
            // client size turns it into screen coordinates; with A in column 8 and B in column 14
            // the click lands 565 - 325 = 240 pixels right of centre.
            int x = (int)(target.player._x - shooter.player._x) + shooter.ClientSize.Width / 2;
            int y = (int)(target.player._y - shooter.player._y) + shooter.ClientSize.Height / 2;
            shooter.MainPage_MouseDown(shooter, new MouseEventArgs(MouseButtons.Left, 1, x, y, 0));
            shooter.MainPage_MouseUp(shooter, new MouseEventArgs(MouseButtons.Left, 1, x, y, 0));
            shooter.timer_tick_Tick(shooter, EventArgs.Empty);
        }

        [Fact]
        public void shotsHurtAndKillAcrossTheNetwork()
        {
            MainPage a = Game.open("A");
            MainPage b = Game.open("B", IPAddress.Loopback);
            Assert.True(Game.pump(() => a.units.Count == 2 && b.units.Count == 2));
            // Team indices 0 and 1 put the two pages on opposite sides, so a MEDIC's shot hurts
            // here instead of healing as it would on a teammate.
            Game.spawn(a, 0, Specialization.MEDIC, 0);
            Game.spawn(b, 1, Specialization.MEDIC, 0);
            Game.place(a, 8, 6);
            Game.place(b, 14, 6);
            Unit bAtA = Game.unit(a, b.player.ID), aAtB = Game.unit(b, -1);
            // Both views must show the other player at the placed x (column times 40 plus 5)
            // before aiming, or the click would be taken from a stale position.
            Assert.True(Game.pump(() => bAtA.inPlay && bAtA._x == 565 && aAtB.inPlay && aAtB._x == 325));

            shoot(a, b);
            Assert.True(Game.pump(() => b.player.health < 100));
            // Weapon 0 is the Rifle with 20 damage, so 100 falls to 80, and its magazine of 30
            // keeps 29.
            Assert.Equal(80, b.player.health);
            Assert.Contains(b.ouches, o => o.dmg == "-20" && o.colorOuch == Color.Red);
            Assert.Equal(29, a.player.primaryWeapon.ammo);

            b.player.health = 20;
            Assert.True(Game.pump(() => a.player.primaryWeapon.cooldown == 0));
            shoot(a, b);
            // At 20 health a second 20-point hit kills, and the joining page learns of it through
            // its own copy of A.
            Assert.True(Game.pump(() => bAtA.isDead && aAtB.kills == 1));
            Assert.True(b.player.isDead && b.panel_spawn.Visible);
            foreach (MainPage page in new[] { a, b })
            {
                Assert.Equal(1, page.units.Single(u => u.name == "A").kills);
                Assert.Equal(1, page.units.Single(u => u.name == "B").deaths);
                Assert.Contains(page.killFeed, k => k.text.StartsWith("A ") && k.text.EndsWith(" B"));
            }
        }

        [Fact]
        public void deathsCountAsKillsTeamKillsOrNeither()
        {
            MainPage page = Game.unshown("A");
            Game.addPlayer(page, 1, "Mate", true);
            Game.addPlayer(page, 2, "Foe", false);
            // The sender is the unit that died and the payload names its killer; -1 is this
            // hosting page's own player, who shares Mate's side, so this death is a team kill.
            page.handleMessage(MainPage.DEATH, 1, "-1");
            page.handleMessage(MainPage.DEATH, 2, "-1");
            // An empty killer counts the death only, and the feed line then has Foe at both ends.
            page.handleMessage(MainPage.DEATH, 2, "");
            Assert.Equal(1, page.player.kills);
            Assert.Equal(1, page.player.teamKills);
            Assert.Equal(1, Game.unit(page, 1).deaths);
            Assert.Equal(2, Game.unit(page, 2).deaths);
            Assert.Equal(0, Game.unit(page, 2).kills);
            Assert.StartsWith("Foe ", page.killFeed.Last().text);
            Assert.EndsWith(" Foe", page.killFeed.Last().text);
            page.Dispose();
        }

        [Fact]
        public void theWeaponFiresOnlyWithAmmoAndNoCooldownAndReloadsFromItsReserve()
        {
            // ROF 10 and reload 20 are 1000000 and 2000000 ticks.
            Weapon weapon = new Weapon("Test", 10, 3, 10, 10, 0, 0, 0, 20, false, 0, 0, 0, "");
            // The magazine holds 3 and starts full, so exactly three shots succeed before it runs
            // dry.
            EquippedWeapon ew = new EquippedWeapon(weapon);
            Unit player = new Unit(0, 0, MainPage.defaultSpeed, 40, true, "P");
            player.primaryWeapon = ew;
            Specialization.playerSpec = -1;
            System.Random rand = new System.Random(1);
            Point p = new Point(100, 100);

            Assert.True(ew.fireWeapon(ref p, rand, 0));
            // In the same tick the ROF cooldown refuses it, and at 600000 it is still short of
            // 1000000.
            Assert.False(ew.fireWeapon(ref p, rand, 0));
            ew.weaponTick(600000);
            Assert.False(ew.fireWeapon(ref p, rand, 600000));
            ew.weaponTick(1000000);
            Assert.True(ew.fireWeapon(ref p, rand, 1000000));
            ew.weaponTick(2000000);
            Assert.True(ew.fireWeapon(ref p, rand, 2000000));
            ew.weaponTick(3000000);
            Assert.Equal(0, ew.ammo);
            Assert.False(ew.fireWeapon(ref p, rand, 3000000));

            // Ticks go on while the weapon idles; the reload's cooldown still holds after it.
            ew.weaponTick(9000000);
            ew.reload(player);
            Assert.Equal(3, ew.ammo);
            // The 3 rounds that refill the magazine come out of the reserve, leaving 4.
            Assert.Equal(4, ew.ammoLeft);
            ew.weaponTick(9100000);
            Assert.False(ew.fireWeapon(ref p, rand, 9100000));
            ew.weaponTick(11000000);
            // The reload's cooldown runs from the last tick, 9000000, so it ends at 11000000 and
            // 9100000 is refused.
            Assert.True(ew.fireWeapon(ref p, rand, 11000000));

            ew.ammo = 1;
            ew.ammoLeft = 1;
            ew.reload(player);
            // With 1 round in the reserve only 1 is added, though the magazine had room for 2.
            Assert.Equal(2, ew.ammo);
            Assert.Equal(0, ew.ammoLeft);
            ew.cooldown = 0;
            ew.reload(player);
            // With an empty reserve the reload starts no cooldown.
            Assert.Equal(0, ew.cooldown);
        }
    }
}
