/*
 * Tracks the local player's chosen specialization in static state and applies its effects to a
 * Unit. spec calls despec to revert the previous spec, sets playerSpec and applies one-time stat
 * changes. Every other method switches on playerSpec, so spec must have been called before any
 * effect applies. hitBy and damageMod adjust damage received and dealt, constantEffect applies
 * per-tick regeneration or drain, doEffect triggers abilities, and onDeath and despec restore
 * speed and invisibility. NINJA timing is shared: doEffect resets effectCount and constantEffect
 * counts it up, and each invisibility toggle sends INVISIBLE over MainPage.theSocket.
 */
using System;
using System.Linq;

namespace Little_Strike
{
    class Specialization
    {
        /// <summary>
        /// Index of the active spec, using the constants below; -1 means no spec has been applied
        /// yet, which spec checks to decide whether to call despec.
        /// </summary>
        public static int playerSpec = -1;
        /// <summary>
        /// Ticks spent invisible as NINJA, reset on activation in doEffect and counted in
        /// constantEffect to switch to the faster drain after 1500.
        /// </summary>
        public static int effectCount { get; set; }
        /// <summary>
        /// Relies on the constants being consecutive from TROOPER to VANGUARD: 7 - 0 + 1 gives 8.
        /// </summary>
        public const int noOfSpecs = VANGUARD - TROOPER + 1;
        public const int TROOPER = 0, MEDIC = 1, BRUTE = 2, FIREBRAND = 3, COVERT_OPS=4, NINJA=5, CHEM_ADDICT =6, VANGUARD=7;


        /// <summary>
        /// Display name for a spec index; an index without a case, including -1, yields an empty
        /// string. CHEM_ADDICT displays as FANATIC.
        /// </summary>
        public static string getName(int spec)
        {
            string toReturn = "";
            switch (spec)
            {
                case TROOPER:
                    toReturn = "TROOPER";
                    break;
                case MEDIC:
                    toReturn = "MEDIC";
                    break;
                case BRUTE:
                    toReturn = "BRUTE";
                    break;
                case FIREBRAND:
                    toReturn = "FIREBRAND";
                    break;
                case COVERT_OPS:
                    toReturn = "COVERT OPERATIVE";
                    break;
                case NINJA:
                    toReturn = "NINJA";
                    break;
                case CHEM_ADDICT:
                    toReturn = "FANATIC";
                    break;
                case VANGUARD:
                    toReturn = "VANGUARD";
                    break;
            }
            return toReturn;
        }

        /// <summary>
        /// Player-facing text listing each spec's effects; like getName it returns an empty string
        /// for an index without a case.
        /// </summary>
        public static string description(int spec)
        {
            string toReturn = "";
            switch (spec)
            {
                case TROOPER:
                    toReturn = "Troopers are specifically equipped and trained for combat and survivability.\n" +
                        "Effect(s):\n" +
                        "+30 MAX HP\n" +
                        "4 less damage dealt by enemy fire (flat damage reduction)";
                    break;
                case MEDIC:
                    toReturn = "Medics are the backbone of the team, keeping the team healthy and strong.\n" +
                        "Effect(s):\n" +
                        "Shots fired heal teammates (on top of damaging enemies).\n" +
                        "Shots fired at you by teammates heal you a little";
                    break;
                case BRUTE:
                    toReturn = "Brutes are so tough their wounds heal faster than people can hurt them but they move slower than usual.\n"+
                        "Effect(s):\n"+
                        "HP regen\n"+
                        "Move at 90% speed";
                    break;
                case FIREBRAND:
                    toReturn = "Firebrands are reckless warriors that live on speed and speed alone.\n"+
                        "Effect(s):\n"+
                        "x1.6 Movement Speed\n"+
                        "-50 MAX HP";
                    break;
                case COVERT_OPS:
                    toReturn = "Covert Operatives are professionals trained in taking out enemies before they know what hit them.\n"+
                        "Effect(s):\n" +
                        "Enemies cannot see your bullets\n"+
                        "Enemies cannot hear your gunshots\n"+
                        "-5% damage dealt\n" +
                        "Reload speed 10% faster & Shoot 5% further";
                    break;
                case NINJA:
                    toReturn = "Ninjas - turn invisible and kill your foes!\n" +
                        "Effect(s):\n" +
                        "Regen health anywhere but slow health regen\n" +
                        "Pressing 3 toggles innate ability:\n" +
                        "Sacrifice 20 HP per activation to turn invisible and move slightly faster - health is lost while activated, extended periods of invisibility unhealthy.";
                    break;
                case CHEM_ADDICT:
                    toReturn = "People hooked on chems are crazy and deadly but not exactly healthy. Still, they prove to be a terrifying presence on the battlefield.\n" +
                        "Effect(s):\n" +
                        "Lose health over time\n" +
                        "Move at 70% speed\n" +
                        "+150 MAX HP";
                    break;
                case VANGUARD:
                    toReturn = "Vanguards are the frontline troops - they perform well, provided their teammates don't betray them.\n"+
                        "Effect(s):\n" +
                        "Increased speed and damage resistance (up to +25%) based on how much health left\n" +
                        "+75% damage from friendly fire";
                    break;
            }
            return toReturn;
        }

        //Removes any changes spec made
        public static void despec(Unit player)
        {
            // Resets to fixed values such as 100 max health and MainPage.defaultSpeed rather than
            // dividing out the multipliers spec applied, and only for the specs listed; health is
            // clamped first so it does not exceed the restored maximum of 100.
            switch (playerSpec)
            {
                case TROOPER:
                    if (player.health > 100)
                        player.health = 100;
                    player.maxHealth = 100;
                    break;
                case BRUTE:
                    player.speed = MainPage.defaultSpeed;
                    break;
                case FIREBRAND:
                    player.speed = MainPage.defaultSpeed;
                    player.maxHealth = 100;
                    break;
                case VANGUARD:
                    player.speed = MainPage.defaultSpeed;
                    break;
                case NINJA:
                    if (player.isInvisible)
                    {
                        player.isInvisible = false;
                        MainPage.theSocket.sendData(MainPage.INVISIBLE, ""); // Just trigger client to deactive ninja im
                        player.speed = MainPage.defaultSpeed;
                    }
                    break;
                case CHEM_ADDICT:
                    if (player.health > 100)
                        player.health = 100;
                    player.maxHealth = 100;
                    player.speed = MainPage.defaultSpeed;
                    break;
            }
        }

        public static void spec(int spec, Unit player)
        {
            // Reverting first keeps modifiers from stacking: switching from BRUTE to FIREBRAND
            // resets speed to default before the 1.6 multiplier, instead of giving 0.9 × 1.6.
            if (Specialization.playerSpec != -1)
                despec(player);
            Specialization.playerSpec = spec;
            switch (playerSpec)
            {
                case TROOPER://+30 MAX HP
                    player.maxHealth += 30;
                    break;
                case BRUTE://speed 90%
                    player.speed *= 0.9f;
                    break;
                case FIREBRAND://1.6x Speed, -50 MAXHP
                    player.speed *= 1.6f;
                    // Health is set outright rather than reduced, so a player at any health starts
                    // FIREBRAND at 50.
                    player.health = 50;
                    player.maxHealth -= 50;
                    break;
                case CHEM_ADDICT:
                    player.maxHealth += 150;
                    player.speed *= 0.7f;
                    break;
                case VANGUARD:
                    // Speed grows with the fraction of health left: at full health it is
                    // defaultSpeed + 0.25, at half health defaultSpeed + 0.125.
                    player.speed = Convert.ToSingle(MainPage.defaultSpeed + .25*(player.health/player.maxHealth));
                    break;
            }
        }

        //Do spec over time stuff. Return false if nothing happens.
        public static bool doEffect(int spec, Unit player)
        {
            // Only acts when spec matches the active spec; a mismatch, or a spec without a case,
            // returns false.
            if (Specialization.playerSpec==spec)
                switch (spec)
                {
                    case MEDIC:
                        // MEDIC has no timed effect here; returning true only reports that it
                        // applies.
                        return true;
                    case COVERT_OPS:
                        // Shortens the primary weapon's cooldown by 10% per call, converted to a
                        // whole number, e.g. 500 becomes 450; each call multiplies the already
                        // shortened value.
                        player.primaryWeapon.cooldown = Convert.ToInt64(player.primaryWeapon.cooldown * 0.9);
                        return true;
                    // Acts as a toggle: when invisible it turns invisibility off; otherwise it
                    // turns it on only above 25 health at a cost of 20, leaving more than 5, the
                    // level at which constantEffect ends invisibility. The return value is the new
                    // invisibility state.
                    case NINJA:
                        //NINJA
                        if (player.isInvisible)
                        {
                            player.isInvisible = false;
                            MainPage.theSocket.sendData(MainPage.INVISIBLE, ""); // Just trigger client to deactive ninja im
                            player.speed = MainPage.defaultSpeed;
                        }
                        else if(player.health>25)
                        {
                            player.health -= 20;
                            player.isInvisible = true;
                            effectCount = 0;
                            // The same INVISIBLE message is sent on both activation and deactivation.
                            MainPage.theSocket.sendData(MainPage.INVISIBLE, "");
                            // Speed is multiplied, so this 1.2 boost is removed by resetting to
                            // defaultSpeed rather than by dividing.
                            player.speed *= 1.2f;
                        }
                        return player.isInvisible;
                }
            return false;
        }

        //Some specs change damage calculation later. AKA Covert Ops deal 5% less and medic shots heal friendlies.
        public static void damageMod(bool isFriendly, ref int dmg)
        {
            // Adjusts outgoing damage in place. A MEDIC hitting a friendly gets negative damage,
            // which heals; COVERT_OPS rounds 95% of the damage, e.g. 20 becomes 19.
            switch (Specialization.playerSpec)
            {
                case MEDIC:
                    if(isFriendly)
                        dmg = -dmg;
                    break;
                case COVERT_OPS:
                    dmg = Convert.ToInt32(Math.Round(dmg*0.95));
                    break;
            }
        }

        public static void hitBy(bool isFriendly, int dmg, Unit player)
        {
            switch (Specialization.playerSpec)
            {
                case TROOPER:
                    if (!isFriendly)
                    {
                        // Flat reduction of 4 against enemy fire, with at least 1 damage: a hit of
                        // 10 deals 6, a hit of 3 deals 1.
                        int toDamBy = dmg - 4;
                        player.health -= (toDamBy <= 0 ? 1 : toDamBy);
                    }
                    else player.health -= dmg;
                    break;
                case MEDIC:
                    if (isFriendly)
                    {
                        // Heals half the hit using integer division, taken as absolute so negative
                        // medic damage also heals: 15 or -15 both heal 7.
                        player.health += Math.Abs(dmg / 2);
                    }
                    else player.health -= dmg;
                    break;
                case VANGUARD:
                    if (isFriendly)
                    {
                        // Friendly fire deals 175%, e.g. 20 becomes 35, and skips the speed update
                        // below.
                        player.health -= 1.75 * dmg;
                        break;
                    }
                    // Speed is recalculated from health before this hit is applied, so it reflects
                    // the health left after the previous hit.
                    player.speed = Convert.ToSingle(MainPage.defaultSpeed + .25 * (player.health / player.maxHealth));
                    // Damage resistance scales with the health fraction before the hit: at 50 of
                    // 100 health a hit of 20 costs 20 × (1 - 0.125) = 17.5.
                    player.health -= (dmg) * (1-.25*(player.health / player.maxHealth));
                    break;
                default:
                    player.health -= dmg;
                    break;
            }
        }

        public static void constantEffect(Unit player)
        {
            // Each call applies one step, so the rates below are per call by the caller's loop.
            switch (Specialization.playerSpec)
            {
                case BRUTE:
                    // BRUTE regenerates 0.115 per call only while below 100 health, whatever its
                    // maxHealth.
                    if(player.health<100)
                        player.health += 0.115;
                    break;
                case NINJA:
                    if (player.isInvisible)
                    {
                        // Invisibility ends once health falls to 5 or less, which stops the
                        // invisibility drain near that level.
                        if(player.health<=5)
                        {
                            player.isInvisible = false;
                            MainPage.theSocket.sendData(MainPage.INVISIBLE, ""); // Just trigger client to deactive ninja im
                            player.speed = MainPage.defaultSpeed;
                        }
                        else if(effectCount<1500)
                        {
                            // The first 1500 ticks drain 0.025 each and later ticks drain 0.04;
                            // since the regeneration below still runs, the net loss below 100
                            // health is 0.005 and then 0.02 per tick.
                            player.health -= 0.025;
                            effectCount++;
                        }
                        else
                        {
                            player.health -= 0.04;
                        }
                    }
                    // Runs whether or not the player is invisible.
                    if (player.health < 100)
                        player.health += 0.020;
                    break;
                case CHEM_ADDICT:
                    // CHEM_ADDICT drains 0.010 every call with no regeneration.
                    player.health -= 0.010;
                    // DEATH is sent on every tick while health stays at or below zero.
                    if (player.health <= 0)
                        MainPage.theSocket.sendData(MainPage.DEATH, "");
                    break;
            }
        }

        //Used to revert speed and shit
        public static void onDeath(Unit player)
        {
            // Restores speed for VANGUARD and clears NINJA invisibility, notifying the socket as
            // the other deactivation paths do.
            switch (Specialization.playerSpec)
            {
                case VANGUARD:
                    player.speed = MainPage.defaultSpeed;
                    break;
                case NINJA:
                    if (player.isInvisible)
                    {
                        player.isInvisible = false;
                        MainPage.theSocket.sendData(MainPage.INVISIBLE, ""); // Just trigger client to deactive ninja im
                        player.speed = MainPage.defaultSpeed;
                    }
                    break;
            }
        }

        //Modify range of a shot
        public static void ModRange(ref double range)
        {
            // COVERT_OPS shots travel 5% further, e.g. a range of 200 becomes 210; other specs
            // leave range unchanged.
            switch (Specialization.playerSpec)
            {
                case COVERT_OPS:
                    range = range * 1.05;
                    break;
            }
        }
    }
}
