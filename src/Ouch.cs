/*
 * Holds a floating damage or healing label that hops sideways in an arc. Each animateOuch call
 * moves it one frame and returns false once 20 frames have run.
 */
using System;
using System.Drawing;

namespace Little_Strike
{
    class Ouch
    {
        public float _x { get; set; }
        public float _y { get; set; }
        public string dmg { get; set; }
        public Color colorOuch { get; set; }

        bool hopLeft;
        static readonly int maxCount = 20;
        int count;

        public Ouch() { }

        public Ouch(float x, float y, int dmg, Random rand)
        {
            _x = x;
            _y = y;
            // Zero or negative damage shows as a blue plus, so 0 reads +0 and -5 reads +5.
            if (dmg > 0)
            {
                this.dmg = "-" + dmg.ToString();
                colorOuch = Color.Red;
            }
            else
            {
                this.dmg = "+" + (-dmg).ToString();
                colorOuch = Color.Blue;
            }
            hopLeft = rand.Next(2) == 0;
            count = 0;
        }

        public bool animateOuch()
        {
            if (count < maxCount)
            {
                _x += (hopLeft ? -3 : 3);
                // The vertical step runs from -10 at count 0 up to 9 at count 19, so the label
                // rises and then falls.
                _y += count - maxCount / 2;
                count += 1;
                return true;
            }
            return false;
        }
    }
}
