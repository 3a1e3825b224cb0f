/*
 * Checks joining, moving, leaving and the host closing between two real pages on the loopback,
 * then writes to the host's port from raw TcpClients, and plays host with a bare listener. A
 * joiner sees the host as ID -1, and the host sees the joiner by the ID it handed out.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Xunit;

namespace Little_Strike.Tests
{
    public class NetworkTests : IDisposable
    {
        public void Dispose()
        {
            Game.closeAll();
        }

        [Fact]
        public void aJoinerAndItsMovesReachTheHostAndItsLeavingDropsIt()
        {
            MainPage host = Game.open("Host");
            MainPage joiner = Game.open("Joiner", IPAddress.Loopback);
            Assert.True(Game.pump(() => host.units.Count == 2 && joiner.units.Count == 2));
            Assert.Equal("Joiner", Game.unit(host, joiner.player.ID).name);
            Assert.Equal("Host", Game.unit(joiner, -1).name);

            Game.spawn(joiner, 1, Specialization.MEDIC, 0);
            Game.place(joiner, 14, 6);
            Unit seen = Game.unit(host, joiner.player.ID);
            // Column 14, row 6 gives 565 and 245, and the host's display position reaches them
            // once the moves arrive.
            Assert.True(Game.pump(() => seen.inPlay && !seen.isDead && seen.display_x == 565 && seen.display_y == 245));
            // Team index 1 is the red side.
            Assert.False(seen.isBlue);

            Game.close(joiner);
            // Once the joiner's connection closes, only the host's own unit is left.
            Assert.True(Game.pump(() => host.units.Count == 1));
        }

        [Fact]
        public void theHostClosingIsToldToTheJoiner()
        {
            MainPage host = Game.open("Host");
            MainPage joiner = Game.open("Joiner", IPAddress.Loopback);
            Assert.True(Game.pump(() => joiner.units.Count == 2));
            Game.close(host);
            Assert.True(Game.pump(() => joiner.killFeed.Any(k => k.text.Contains("SERVER DISCONNECTED"))));
        }

        [Fact]
        public void aSilentConnectionIsToldOffAndDroppedAfterTwoSeconds()
        {
            MainPage host = Game.open("Host");
            Game.pump(() => false, 200);
            using (TcpClient raw = new TcpClient())
            {
                raw.Connect(IPAddress.Loopback, MainPage.port);
                Stopwatch watch = Stopwatch.StartNew();
                // ReadToEnd returns only when the host closes the connection, so the elapsed time
                // measures how long a silent peer is kept.
                Task<string> read = Task.Run(() => new StreamReader(raw.GetStream()).ReadToEnd());
                Assert.True(Game.pump(() => read.IsCompleted));
                Assert.Contains("This is not Tamsin", read.Result);
                Assert.InRange(watch.ElapsedMilliseconds, 1500, 3500);
            }
            Game.spawn(host, 0, Specialization.MEDIC, 0);
            // The raw connection never became a unit, and the host still spawns as usual.
            Assert.Single(host.units);
        }

        [Fact]
        public void aSenderNumberBeyondIntStopsNeitherHostNorJoinerReading()
        {
            MainPage host = Game.open("Host");
            MainPage joiner = Game.open("Joiner", IPAddress.Loopback);
            Assert.True(Game.pump(() => joiner.units.Count == 2));
            using (TcpClient raw = new TcpClient())
            {
                raw.Connect(IPAddress.Loopback, MainPage.port);
                // The first sender, 99999999999, is beyond int.MaxValue; the second message, from
                // sender 5, has the same shape as a PLAYER payload and must still be read.
                byte[] message = Encoding.ASCII.GetBytes("99999999999:6:1;1;0|5:4:Raw;True;False;True;0;0;0;False|");
                raw.GetStream().Write(message, 0, message.Length);
                // Three units on the joiner as well shows the host passed the new player on.
                Assert.True(Game.pump(() => host.units.Count == 3 && joiner.units.Count == 3));
            }
        }

        [Fact]
        public void messagesInTheReadThatBringsTheIDAreHandledAtOnce()
        {
            TcpListener fakeHost = new TcpListener(IPAddress.Loopback, MainPage.port);
            fakeHost.Start();
            try
            {
                MainPage joiner = Game.open("Joiner", IPAddress.Loopback);
                using (TcpClient link = fakeHost.AcceptTcpClient())
                {
                    // The ID and a message from the host share one write, so they arrive in a
                    // single read.
                    byte[] message = Encoding.ASCII.GetBytes("3|-1:5:Host;True;True;False;0;0;0;False|");
                    link.GetStream().Write(message, 0, message.Length);
                    Assert.True(Game.pump(() => joiner.units.Count == 2));
                    // The unit from -1 arriving with the ID shows the rest of that read was
                    // handled without waiting for more data.
                    Assert.Equal(3, joiner.player.ID);
                }
            }
            finally
            {
                fakeHost.Stop();
            }
        }
    }
}
