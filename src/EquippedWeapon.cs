using System.Windows.Forms;
using System.Drawing;
using System;
using System.Net.Sockets;

namespace Little_Strike
{
    class EquippedWeapon
    {
        public Weapon weapon { get; set; }

        public int ammo { get; set; } // Amount of ammo currently in the mag
        public int ammoLeft { get; set; } // Amount of ammo left outside the mag
        public long cooldown { get; set; }

        long prevTime; // Used to track the time between ticks to make cooldown more accurate

        public int currentSpread { get; set; }

        /// <summary>
        /// The magazine starts full and the reserve holds the rest of totalAmmo; totalAmmo below
        /// magSize gives a negative reserve.
        /// </summary>
        public EquippedWeapon(Weapon w)
        {
            weapon = w;
            ammo = w.magSize;
            ammoLeft = w.totalAmmo - w.magSize;
            cooldown = 0;
            currentSpread = w.baseSpread;
        }

        public void weaponTick(long time)
        {
            // Spread shrinks by decrSpread each tick and may overshoot below baseSpread for one
            // tick before the next branch snaps it back.
            if(currentSpread > weapon.baseSpread)
            {
                currentSpread -= weapon.decrSpread;
            }
            else if(currentSpread < weapon.baseSpread)
            {
                currentSpread = weapon.baseSpread;
            }

            //Decrease the cooldown
            if (cooldown > 0)
            {
                // Cooldown drops by the real time since the last tick, so a 100 cooldown with
                // ticks at 40 and 90 after firing ends at 10.
                if (prevTime < time)
                {
                    cooldown += prevTime - time;
                }
            }
            // Kept on every tick, so a reload's cooldown counts from the last tick and not from
            // the last shot.
            prevTime = time;
            // fireWeapon needs cooldown to be exactly 0, so any overshoot below zero is clamped.
            if (cooldown < 0)
            {
                cooldown = 0;
            }
        }

        public bool fireWeapon(ref Point p, Random rand, long time)
        {
            if (ammo > 0 && cooldown == 0) //Fire if possible
            {
                // The offset on each axis is from -bounds to bounds-1 because the upper bound of
                // Next is exclusive; a spread below 2 gives no offset.
                int bounds = currentSpread / 2;
                p.X += rand.Next(-bounds, bounds);
                p.Y += rand.Next(-bounds, bounds);
                currentSpread += weapon.incrSpread;
                cooldown += weapon.ROF;
                // The cooldown timing starts from the shot's own time.
                prevTime = time;
                ammo -= 1;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Does nothing with an empty reserve. With magSize 30, ammo 5 and ammoLeft 10, the mag
        /// gets 15 and the reserve 0.
        /// </summary>
        public void reload(Unit player)
        {
            int totalAmmoCount = ammo + ammoLeft;
            if (ammoLeft > 0)
            {
                if (totalAmmoCount < weapon.magSize)
                {
                    ammo = totalAmmoCount;
                    ammoLeft = 0;
                }
                else
                {
                    ammo = weapon.magSize;
                    ammoLeft = totalAmmoCount - weapon.magSize;
                }

                cooldown = weapon.reloadTime;
                Specialization.doEffect(Specialization.COVERT_OPS, player);
            }
        }

    }
}
