/*
 * Holds one player's state, team sprite and kill, death and team-kill counts, and builds the
 * bitmap that is drawn for it. The constructor turns a tile position into pixel coordinates and
 * sets the team, which loads the sprite. getImage rotates that sprite onto a fixed 96 by 96 canvas
 * by display_rotation and, when the unit is invisible, fades it with ChangeImageOpacity. The name
 * and the three counters raise PropertyChanged so bound views refresh, and getUnitById finds a
 * unit in a BindingList by ID.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace Little_Strike
{
    class Unit : INotifyPropertyChanged
    {
        public const float baseSpeed = 0.8f;//speed

        // bytes per pixel
        private const int bytesPerPixel = 4;

        /// <summary>
        /// Pixel position, set from the tile position times the tile length; the display_ fields
        /// start as copies of it.
        /// </summary>
        public float _x;
        public float _y;
        public float display_x;
        public float display_y;
        public float speed;
        public int xDisp;
        public int yDisp;
        public int xTile;
        public int yTile;
        public bool upLeft;
        public bool upRight;
        public bool downLeft;
        public bool downRight;
        private bool _isBlue;
        private Bitmap playerImg;

        //properties used to universalize the unit objects between the client and the server.
        public double health { get; set; }

        public double maxHealth { get; set; }

        private string _name;
        public bool isInvisible { get; set; }

        public bool isBlue
        {
            get { return _isBlue; }
            set
            {
                _isBlue = value;
                // Each team change loads a fresh sprite and frees the old one. The constructor sets
                // this too, so the sprite exists before any draw.
                Bitmap sprite = isBlue ? Properties.Resources.blueX : Properties.Resources.redX;
                if (playerImg != null)
                {
                    playerImg.Dispose();
                }
                playerImg = new Bitmap(sprite);
                sprite.Dispose();
            }
        }
        /// <summary>
        /// getImage draws with display_rotation, not this value.
        /// </summary>
        public double rotation { get; set; }
        public double display_rotation { get; set; }

        public EquippedWeapon primaryWeapon { get; set; }
        public string name
        {
            get { return _name; }
            set { _name = value; NotifyPropertyChanged("name"); }
        }
        public bool isDead { get; set; }
        public bool inPlay { get; set; }
        private int _kills;
        public int kills
        {
            get { return _kills; }
            set { _kills = value; NotifyPropertyChanged("kills"); }
        }

        private int tKills;
        public int teamKills
        {
            get { return tKills; }
            set { tKills = value; NotifyPropertyChanged("teamKills"); }
        }
        private int _deaths;
        public int deaths
        {
            get { return _deaths; }
            set { _deaths = value; NotifyPropertyChanged("deaths"); }
        }
        public int ID { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;

        //size of the unit's hit-box
        public readonly int hit_width = 30;
        public readonly int hit_length = 30;

        // constructor to make player
        public Unit(int xT, int yT, float spd, int tileLength, bool blue, string name)
        {
            health = 100;
            maxHealth = 100;
            rotation = 0;
            display_rotation = 0;// rotate direction
            //the location of this unit.
            xTile = xT;
            yTile = yT;
            _x = xTile * tileLength;
            _y = yTile * tileLength;
            display_x = _x;
            display_y = _y;
            speed = spd;
            // Goes through the property setter, so the first sprite is loaded here.
            isBlue = blue;
            this.name = name;
            isDead = true;
            inPlay = false;
            isInvisible = false;
        }

        //returns a rotated bitmap
        public Bitmap getImage()
        {
            // Each call returns a new bitmap that the caller owns and should dispose.
            Bitmap image = rotateImage(playerImg, display_rotation);
            if (isInvisible)
            {
                // The rotated bitmap is disposed once the faded copy exists, so only one bitmap is
                // returned.
                using (Bitmap rotated = image)
                {
                    image = ChangeImageOpacity(rotated, 0.4);
                }
            }
            return image;
        }

        /// <summary>
        /// The canvas centre (48, 48) is the pivot: translate to it, rotate by angle in degrees,
        /// translate back, then draw the sprite centred on it.
        /// </summary>
        private Bitmap rotateImage(Bitmap b, double angle)
        {
            //48 is half the size of the returned image.
            Bitmap returnB = new Bitmap(96, 96);
            using (Graphics g = Graphics.FromImage(returnB))
            {
                g.TranslateTransform(48, 48);
                g.RotateTransform((float)angle);
                g.TranslateTransform(-48, -48);
                g.DrawImage(b, new PointF(48-(b.Width/2), 48-(b.Height / 2)));
            }
            return returnB;
        }

        /// <summary>
        /// Only name, kills, teamKills and deaths call this; changes to health and the other
        /// auto-properties raise no event.
        /// </summary>
        private void NotifyPropertyChanged(string name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }

        /// <summary>
        /// Linear scan that returns the first unit with a matching ID; if none matches, u is null
        /// and the result is false.
        /// </summary>
        public static bool getUnitById(int ID, BindingList<Unit> BList, out Unit u)
        {
            foreach (Unit i in BList)
            {
                if (i.ID == ID)
                {
                    u = i;
                    return true;
                }
            }
            u = null;
            return false;
        }

        /// <summary>
        /// Works on a clone, so the bitmap passed in is left unchanged and the caller owns the
        /// result.
        /// </summary>
        public static Bitmap ChangeImageOpacity(Bitmap originalBitmap, double opacity)
        {
            Bitmap workingBitmap = (Bitmap)originalBitmap.Clone();
            PixelFormat pixelFormat = PixelFormat.Format32bppArgb;
            Rectangle bitmapRectangle = new Rectangle(0, 0, workingBitmap.Width, workingBitmap.Height);
            // The bits are locked as 32bpp ARGB, so every pixel is four bytes and the row size is
            // exactly width times four, which numBytes relies on.
            BitmapData bmpData = workingBitmap.LockBits(bitmapRectangle, ImageLockMode.ReadWrite, pixelFormat);
            IntPtr ptr = bmpData.Scan0;

            int numBytes = workingBitmap.Width * workingBitmap.Height * bytesPerPixel;
            byte[] argbValues = new byte[numBytes];
            Marshal.Copy(ptr, argbValues, 0, numBytes);

            // In memory each pixel is stored blue, green, red, alpha, so offset 3 is the alpha
            // byte.
            for (int i = 0; i < argbValues.Length; i += bytesPerPixel)
            {
                byte alpha = argbValues[i + 3];
                if (alpha != 0)
                {
                    // Only the alpha byte is scaled; colour bytes stay as they were.
                    argbValues[i + 3] = (byte)(alpha * opacity);
                }
            }
            // The edited bytes must be copied back before UnlockBits, or the change is lost.
            Marshal.Copy(argbValues, 0, ptr, numBytes);
            workingBitmap.UnlockBits(bmpData);
            return workingBitmap;
        }
    }
}
