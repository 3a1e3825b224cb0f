/*
 * Holds one map cell's picture and whether units may walk onto it; TeamTile builds on it.
 */
using System.Drawing;

namespace Little_Strike
{
    class Tile
    {
        public bool walkable { get; set; }
        public Bitmap image { get; set; }

        public Tile(bool walkable, Bitmap image)
        {
            this.walkable = walkable;
            this.image = image;
        }
    }
}
