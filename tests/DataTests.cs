/*
 * Checks the static weapon table's stats and that every spawn point of both teams lies on a
 * walkable floor of its own team in the first map.
 */
using Xunit;

namespace Little_Strike.Tests
{
    public class DataTests
    {
        [Fact]
        public void theWeaponTableLoadsWithItsStats()
        {
            Weapon.initWeapons();
            Assert.Equal(4, Weapon.weaponList.Count);
            Weapon rifle = Weapon.weaponList[0];
            Assert.Equal("Rifle", rifle.name);
            Assert.Equal(20, rifle.dmg);
            Assert.Equal(30, rifle.magSize);
            Assert.Equal(150, rifle.totalAmmo);
            Assert.Equal(1000000, rifle.ROF);
            Assert.Equal(2500000, rifle.reloadTime);
            Assert.True(rifle.automatic);
            Assert.False(Weapon.weaponList[2].automatic);
        }

        [Fact]
        public void bothTeamsSpawnOnTheirOwnFloor()
        {
            // The map lists are static and a page may already have loaded them, so they are loaded
            // only when empty.
            if (Maps.mapList.Count == 0)
            {
                Maps.initMaps();
            }
            for (int team = 1; team <= 2; team++)
            {
                Assert.NotEmpty(Maps.spawnList[team - 1]);
                foreach (System.Drawing.Point p in Maps.spawnList[team - 1])
                {
                    // Spawn points index the map by row, p.Y, then column, p.X, and spawnList slot
                    // team - 1 holds the points of TeamTile.team team.
                    TeamTile floor = Assert.IsType<TeamTile>(Maps.mapList[0][p.Y][p.X]);
                    Assert.Equal(team, floor.team);
                    Assert.True(floor.walkable);
                }
            }
        }
    }
}
