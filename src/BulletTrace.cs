/*
 * Holds one shot's line from origin to destination, counts the animation frames it may still be
 * drawn for, and converts it to and from a text form of four whole numbers joined by semicolons.
 */
using System;
using System.Drawing;
using System.Text.RegularExpressions;

namespace Little_Strike
{
    class BulletTrace
    {
        public PointF origin
        {
            get;
            set;
        }
        public PointF destination
        {
            get;
            set;
        }
        private static readonly int maxCount = 5;
        private int count;

        public BulletTrace() { }
        public BulletTrace(PointF o, PointF d)
        {
            origin = o;
            destination = d;
            count = 0;
        }
        /// <summary>
        /// Returns true on each of the first five calls and false on every later one. For example,
        /// count 4 becomes 5 and returns true, and the next call finds 5 and returns false. count
        /// is never reset.
        /// </summary>
        public bool animBullet()
        {
            if (count < maxCount)
            {
                count++;
                return true;
            }
            else return false;
        }

        public String serialize()
        {
            // Coordinates are rounded to whole numbers, so (12.6, 3.2) to (40, 7) becomes
            // "13;3;40;7".
            return origin.X.ToString("0") + ";" + origin.Y.ToString("0") + ";" + destination.X.ToString("0") + ";" + destination.Y.ToString("0");
        }

        public static BulletTrace deSerialize(String message)
        {
            // Only four runs of digits match, so any other text, including one with a minus sign,
            // gives null.
            Regex rx = new Regex(@"^(\d+);(\d+);(\d+);(\d+)$");
            Match ma = rx.Match(message);
            if (ma.Success)
            {
                BulletTrace bt = new BulletTrace();
                bt.origin = new Point(int.Parse(ma.Groups[1].Value), int.Parse(ma.Groups[2].Value));
                bt.destination = new Point(int.Parse(ma.Groups[3].Value), int.Parse(ma.Groups[4].Value));
                return bt;
            }
            else return null;
        }

        public String toString(){
            return "Origin: "+origin.ToString()+", destination: "+destination.ToString();
        }
    }
}
