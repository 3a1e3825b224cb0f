/*
 * Drives a real hosting page through spawning, holding a movement key against a wall, and a second
 * page spawning with another specialization.
 */
using System;
using System.Windows.Forms;
using Xunit;

namespace Little_Strike.Tests
{
    public class GamePageTests : IDisposable
    {
        public void Dispose()
        {
            Game.closeAll();
        }

        [Fact]
        public void spawnPutsThePlayerOnItsTeamsFloorAndWallsStopIt()
        {
            MainPage page = Game.open("Ann");
            Assert.True(page.player.isDead && !page.player.inPlay && page.panel_spawn.Visible);
            Game.spawn(page, 1, Specialization.MEDIC, 0);
            // Dividing the pixel position by the 40-pixel tile size finds the tile under the
            // player; team index 1 lands on team 2's floor.
            Tile floor = Maps.mapList[0][(int)page.player._y / 40][(int)page.player._x / 40];
            Assert.Equal(2, Assert.IsType<TeamTile>(floor).team);
            Assert.Equal(100, page.player.health);
            Assert.True(page.player.inPlay && !page.player.isDead && !page.panel_spawn.Visible);

            // Row 6 has a brick wall in column 6 and pavement from column 7 on.
            Game.place(page, 8, 6);
            page.MainPage_KeyDown(page, new KeyEventArgs(Keys.A));
            Game.pump(() => false, 700);
            page.MainPage_KeyUp(page, new KeyEventArgs(Keys.A));
            // The wall in column 6 spans x 240 to 279, so the player stops at 280, with 3 pixels
            // of slack for the last step.
            Assert.InRange(page.player._x, 280f, 283f);
            Game.close(page);

            // Closing the first page freed the port, so this page can host in turn.
            MainPage next = Game.open("Ben");
            Game.spawn(next, 0, Specialization.TROOPER, 0);
            Assert.Equal(130, next.player.health);
            Assert.Equal(130, next.player.maxHealth);
        }
    }
}
