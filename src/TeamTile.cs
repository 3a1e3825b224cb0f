using System.Drawing;

namespace Little_Strike
{
    /// <summary>
    /// A walkable spawn floor of team 1 (blue) or team 2 (red). A player of that team standing on
    /// it regains regen health each game tick.
    /// </summary>
    class TeamTile : Tile
    {
        public int team { get; set; }
        public int regen { get; set; }

        public TeamTile(Bitmap image, int team, int regen) : base(true, image)
        {
            this.team = team;
            this.regen = regen;
        }
    }
}
