/*
 * Builds the tile set, one hand-written map and the spawn points for that map, all held in static
 * lists that initMaps fills. The tile objects are created once and reused by reference in every
 * map cell, so a cell's kind is whichever tileList object it holds. After the map is built, its
 * cells are scanned for the two team tiles to work out spawn coordinates. initMaps must run before
 * anything reads these lists, or they are empty.
 */
using System.Collections.Generic;
using System.Drawing;

namespace Little_Strike
{
    class Maps
    {
        /// <summary>
        /// Each map is a jagged array indexed [row][column]; only index 0 is filled here.
        /// </summary>
        public static List<Tile[][]> mapList = new List<Tile[][]>();
        /// <summary>
        /// Indexed by team rather than by map: entry 0 holds the blue tile positions and entry 1
        /// the red ones, both taken from map 0.
        /// </summary>
        public static List<List<Point>> spawnList = new List<List<Point>>();
        /// <summary>
        /// Shared tile objects. Their indices 0 to 9 come from the Add order below, and the map
        /// rows rely on that order through the local aliases.
        /// </summary>
        public static List<Tile> tileList = new List<Tile>();

        /// <summary>
        /// Calling this more than once appends another copy of the tiles, the map and both spawn
        /// lists, while the spawn scan still reads map 0.
        /// </summary>
        public static void initMaps()
        {
            tileList.Add(new Tile(false, Properties.Resources.empty));
            tileList.Add(new Tile(true, Properties.Resources.grass));
            tileList.Add(new Tile(false, Properties.Resources.stone));
            tileList.Add(new TeamTile(Properties.Resources.blue, 1, 1));            
            tileList.Add(new TeamTile(Properties.Resources.red, 2, 1));            
            tileList.Add(new Tile(false, Properties.Resources.brick));
            tileList.Add(new Tile(true, Properties.Resources.pavement));
            tileList.Add(new Tile(true, Properties.Resources.wood));
            tileList.Add(new Tile(false, Properties.Resources.tree));
            tileList.Add(new Tile(true, Properties.Resources.debris));

            // Short aliases keep the map rows readable. Each one is the same object stored in
            // tileList, not a copy, since Tile is a class that TeamTile derives from.
            Tile e = tileList[0]; //empty
            Tile g = tileList[1]; //grass
            Tile s = tileList[2]; //stone
            Tile blu = tileList[3];
            Tile red = tileList[4];
            Tile br = tileList[5]; //brick
            Tile pa = tileList[6]; //pavement
            Tile w = tileList[7]; //wood
            Tile t = tileList[8]; //tree
            Tile d = tileList[9]; //debris

            // Each inner array is one row, from top to bottom, and a position within it is the
            // column.
            mapList.Add(new Tile[][] {
                new Tile[]{br, br, br, br, br, e, e, e, e, br, br, br, br, e, e, br, br, br, br, br, e, e, br, br, br, br, br, br, br, br},
                new Tile[]{br, blu, blu, w, br, pa, pa, pa, pa, br, blu, blu, blu, pa, pa, br, blu, blu, blu, w, pa, pa, br, w, w, w, w, blu, blu, br},
                new Tile[]{br, blu, blu, w, w, pa, pa, pa, pa, w, blu, blu, br, pa, pa, br, blu, blu, br, br, pa, pa, br, w, w, w, w, blu, blu, br},
                new Tile[]{br, w, w, w, br, pa, pa, pa, pa, br, blu, blu, br, pa, pa, br, blu, w, w, br, pa, pa, br, w, w, br, w, w, w, br},
                new Tile[]{br, br, w, w, br, pa, pa, pa, pa, br, br, br, br, pa, pa, br, br, w, w, br, pa, pa, br, br, w, br, w, w, w, br},
                new Tile[]{br, br, br, w, br, br, br, pa, pa, pa, pa, pa, pa, pa, pa, pa, pa, pa, br, br, pa, pa, pa, g, g, br, w, br, br, br},
                new Tile[]{br, w, w, w, w, w, br, pa, pa, pa, pa, pa, pa, pa, pa, pa, pa, pa, pa, pa, pa, pa, t, g, g, g, g, g, g, br},
                new Tile[]{br, w, w, w, w, w, br, pa, pa, br, br, br, pa, pa, pa, br, br, pa, pa, t, g, t, t, g, t, g, t, g, g, br},
                new Tile[]{br, w, w, w, w, w, br, pa, pa, br, g, g, g, g, g, g, br, pa, pa, t, g, g, g, g, t, g, g, g, t, br},
                new Tile[]{br, br, w, w, w, w, br, pa, pa, pa, g, s, s, g, g, g, br, pa, pa, t, g, g, g, g, g, g, t, g, g, br},
                new Tile[]{t, br, br, br, w, br, br, pa, pa, pa, g, s, g, g, g, g, pa, pa, pa, t, g, t, t, g, g, g, g, g, g, br},
                new Tile[]{t, br, pa, pa, pa, pa, pa, pa, pa, pa, g, g, g, g, s, g, pa, pa, pa, pa, pa, pa, t, g, g, g, t, g, g, br},
                new Tile[]{t, pa, pa, pa, pa, pa, pa, pa, pa, br, g, g, g, s, s, g, pa, pa, pa, pa, pa, pa, pa, g, g, t, t, t, g, br},
                new Tile[]{t, g, pa, pa, pa, pa, pa, pa, pa, br, g, g, g, g, g, g, br, pa, pa, br, br, br, br, g, g, g, g, g, g, t},
                new Tile[]{t, g, t, pa, pa, pa, pa, pa, pa, br, br, pa, pa, pa, br, br, br, pa, pa, w, w, w, br, br, g, g, g, g, g, t},
                new Tile[]{t, g, g, g, g, g, g, pa, pa, pa, pa, pa, pa, pa, pa, pa, pa, pa, pa, w, w, w, w, br, s, s, s, s, s, s},
                new Tile[]{t, g, g, t, t, g, g, g, g, pa, pa, pa, pa, pa, pa, pa, pa, pa, pa, w, w, w, w, w, pa, pa, pa, pa, pa, s},
                new Tile[]{t, g, t, g, g, g, g, g, g, g, pa, pa, pa, pa, pa, pa, t, t, g, br, br, w, w, w, pa, pa, pa, pa, pa, s},
                new Tile[]{s, s, s, d, s, d, d, s, s, s, pa, pa, pa, pa, t, t, t, g, g, t, br, w, w, br, s, pa, s, s, pa, s},
                new Tile[]{s, s, d, d, s, s, d, s, s, s, s, s, s, s, s, s, g, g, t, t, br, br, br, br, s, pa, pa, pa, pa, s},
                new Tile[]{t, g, g, g, g, t, g, g, t, t, t, g, g, t, s, s, s, s, s, s, s, d, s, s, s, s, g, g, s, s},
                new Tile[]{br, br, br, br, g, g, g, t, t, g, t, g, g, g, t, g, g, t, g, g, t, g, t, g, g, t, g, g, t, t},
                new Tile[]{br, w, w, br, g, g, g, g, g, g, g, g, t, g, g, g, t, g, g, t, g, t, g, t, t, g, g, t, g, t},
                new Tile[]{br, w, w, w, g, g, t, g, t, t, t, g, g, g, t, g, g, g, g, t, t, g, g, g, t, g, g, g, g, t},
                new Tile[]{br, w, w, br, g, g, g, g, g, g, t, g, t, t, t, t, t, g, t, t, g, g, g, g, g, g, t, g, t, t},
                new Tile[]{br, w, br, br, br, t, g, t, t, g, t, g, g, g, g, g, g, g, g, g, g, t, t, g, g, t, t, g, g, t},
                new Tile[]{br, w, w, w, br, t, g, t, g, g, g, t, g, t, t, g, t, g, t, t, g, t, t, t, g, t, g, g, g, t},
                new Tile[]{br, w, w, w, br, g, g, g, g, g, t, t, g, g, g, g, g, g, g, g, g, g, t, t, g, g, g, g, t, t},
                new Tile[]{br, br, br, w, br, t, g, t, t, g, g, t, t, g, g, g, t, t, g, g, t, g, g, g, g, g, t, t, g, t},
                new Tile[]{t, red, red, red, g, g, g, t, g, g, red, g, t, g, g, g, t, g, red, g, t, t, g, t, g, red, g, t, t, t},
                new Tile[]{t, red, red, red, red, g, g, g, t, red, red, red, g, g, g, t, t, red, red, red, g, t, g, t, red, red, red, t, t, t},
                new Tile[]{t, t, red, t, t, t, g, t, t, t, t, t, t, t, t, g, t, t, t, t, t, t, g, t, red, t, t, t, t, t},
                new Tile[]{t, t, t, t, g, t, t, t, t, g, t, t, g, t, t, t, t, g, t, t, g, t, t, t, t, t, t, g, t, t},
                new Tile[]{t, g, t, t, t, t, g, t, g, t, t, g, t, g, g, t, g, t, t, t, g, t, g, t, t, g, t, t, t, t}
            });

            // p1 collects blue tile cells and p2 red ones.
            List<Point> p1 = new List<Point>(); 
            List<Point> p2 = new List<Point>();
            // On a jagged array, GetLength(0) is the number of rows. The inner loop uses each
            // row's own length, so every cell is visited even if rows differ in length.
            for (int i = 0; i < mapList[0].GetLength(0); i++)
            {
                for (int j = 0; j < mapList[0][i].Length; j++)
                {
                    // Comparing against the blu and red aliases works because every team cell in
                    // the map holds one of those two objects.
                    if (mapList[0][i][j] == blu)
                    {
                        // Point takes (x, y), so the column goes first: the blu cells in the
                        // second row give (1, 1) and (2, 1).
                        p1.Add(new Point(j, i));
                    }
                    else if (mapList[0][i][j] == red)
                    {
                        // For example, the row that starts t, red, red, red is row 29 and gives
                        // (1, 29), (2, 29) and (3, 29).
                        p2.Add(new Point(j, i));
                    }
                }
            }
            // Blue is added first and red second, so this Add order sets the team order in
            // spawnList.
            spawnList.Add(p1);
            spawnList.Add(p2);
        }
    }
}
