/*
 * Builds a static catalogue of weapons from the embedded resource text weaponData, with one weapon
 * per line and fields separated by semicolons. initWeapons must run before weaponList is read, and
 * each call replaces the list with a fresh one. The full constructor scales rate of fire and
 * reload time, while the other properties keep the given values.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Little_Strike.Properties;

namespace Little_Strike
{
    class Weapon
    {
        /// <summary>
        /// Stays null until initWeapons runs. Entries keep the order of the resource lines.
        /// </summary>
        public static List<Weapon> weaponList;

        public string name { get; set; }
        public int dmg { get; set; }
        public int magSize { get; set; }
        public int totalAmmo { get; set; }
        public long ROF { get; set; }
        public int baseSpread { get; set; }
        public int incrSpread { get; set; }
        public int decrSpread { get; set; }
        public long reloadTime { get; set; }
        public bool automatic { get; set; }
        public int recoil_x { get; set; }
        public int recoil_y { get; set; }
        public int storeID { get; set; }
        public string description { get; set; }

        public Weapon() { }

        // Weapon constructor (for ease of initialization)
        public Weapon(string name, int dam, int clip, int allAmmo, long rof, int bSprd, int iSprd, int dSprd, long reload, bool auto, int recoilX, int recoilY, int storeID, string descript)
        {
            this.name = name;
            this.dmg = dam;
            this.magSize = clip;
            this.totalAmmo = allAmmo;
            // The rate of fire is stored as the given value times 100000, so rof 3 becomes 300000.
            // The long parameter stops the product from overflowing int, and reloadTime is scaled
            // the same way.
            this.ROF = rof * 100000;
            this.baseSpread = bSprd;
            this.incrSpread = iSprd;
            this.decrSpread = dSprd;
            this.reloadTime = reload * 100000;
            this.automatic = auto;
            this.recoil_x = recoilX;
            this.recoil_y = recoilY;
            this.storeID = storeID;
            this.description = descript;
        }

        // Function to initialize the weapons
        public static void initWeapons()
        {
            // A new list is made on each call, so calling this again drops the earlier entries
            // instead of adding duplicates.
            weaponList = new List<Weapon>();

            using (StringReader stringReader = new StringReader(Resources.weaponData))
            {
                string line;
                while ((line = stringReader.ReadLine()) != null)
                {
                    // Fields are read by position 0 to 13, and any extra fields are ignored. A
                    // blank line or a line with fewer than 14 fields throws
                    // IndexOutOfRangeException. A field that is not numeric or not a boolean word
                    // throws FormatException.
                    string[] data = line.Split(';');

                    weaponList.Add(
                        new Weapon(
                            data[0],
                            toInt(data[1]),
                            toInt(data[2]),
                            toInt(data[3]),
                            toInt(data[4]),
                            toInt(data[5]),
                            toInt(data[6]),
                            toInt(data[7]),
                            toInt(data[8]),
                            toBool(data[9]),
                            toInt(data[10]),
                            toInt(data[11]),
                            toInt(data[12]),
                            data[13]
                        )
                    );
                }
            }
        }

        // Converts a string to the corresponding int
        public static int toInt(string s) { return Convert.ToInt32(s); }

        // Converts a string to the corresponding bool
        public static bool toBool(string s) { return Convert.ToBoolean(s); }

    }
}
