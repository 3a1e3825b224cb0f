/*
 * Builds the text and lifetime value of kill-feed messages. generateKillNotification joins two
 * unit names with a randomly picked verb. serverDisconnected puts a message with the largest int
 * as its lifetime on the given queue.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace Little_Strike
{
    class KillNotification
    {
        public String text
        {
            get;
            set;
        }
        /// <summary>
        /// Lifetime stored in every notification that generateKillNotification makes.
        /// </summary>
        private static readonly int count = 300;
        public int expiryCount
        {
            get;
            set;
        }
        public KillNotification() { }
        public KillNotification(String text, int expiryCount)
        {
            this.text = text;
            this.expiryCount = expiryCount;
        }
        public static KillNotification generateKillNotification(Unit killer, Unit killed)
        {
            // For example, killer "Red", phrase "owned" and killed "Blue" give "Red owned Blue".
            StringBuilder text = new StringBuilder();
            // A death by one's own hand names the player twice.
            text.Append(killer.name);
            text.Append(" ");
            text.Append(killPhrase());
            text.Append(" ");
            text.Append(killed.name);
            return new KillNotification(text.ToString(), count);
        }
        public static String killPhrase()
        {
            // Next(6) values 0 to 4 each pick their own verb, and any other value falls to
            // "squished".
            switch (MainPage.rand.Next(6))
            {
                case 0: { return "killed"; }
                case 1: { return "owned"; }
                case 2: { return "slain"; }
                case 3: { return "pwned"; }
                case 4: { return "blew up"; }
                default: { return "squished"; }
            }
        }

        public static void serverDisconnected(Queue<KillNotification> queue_KN)
        {
            // Its lifetime is int.MaxValue, far beyond the 300 of a kill message.
            queue_KN.Enqueue(new KillNotification("ERROR:SERVER DISCONNECTED. GAME OVER. PLEASE REHOST IF YOU WISH TO CONTINUE PLAYING", int.MaxValue));
        }
    }
}
