/*
 * Wraps a client socket with a send queue, a lock, a receive buffer and a watchdog timer. The
 * timer adds 100 to timeout every 100 ms. At 2000 or more it disposes itself and raises onTimeout.
 * A timeout of 0, set by stopTimer, halts the counting.
 */
using System.Collections.Generic;
using System.Net.Sockets;

namespace Little_Strike
{
    public class SocketWrapper
    {
        public Socket theSocket { get; set; }
        public Queue<byte[]> messages { get; set; }

        public bool isSending { get; set; }
        public int clientID { get; set; }
        public object locker { get; set; }

        //Used for receiving async callback data
        public byte[] receiveInfo { get; } = new byte[1024];
        public string buffer { get; set; }
        public event timeoutHandler onTimeout;
        public int timeout { get; set; }
        public string MACAddress { get; set; }
        System.Threading.Timer timeoutStarter;
        object timeoutLocker;



        public SocketWrapper(Socket s, int id)
        {
            theSocket = s;
            clientID = id;
            messages = new Queue<byte[]>();
            isSending = false;
            locker = new object();
            buffer = "";
            // Starts at 1, not 0, because increaseTimeout counts only while timeout is nonzero.
            timeout = 1;
            timeoutLocker = new object();
            timeoutStarter = new System.Threading.Timer(increaseTimeout);
            // A due time of 0 makes the first tick fire at once.
            timeoutStarter.Change(0, 100); // Check time every 100ms
        }

        void increaseTimeout(object stateinfo)
        {
                // This shares a lock with stopTimer, so a reset cannot interleave with an
                // increment.
                lock (timeoutLocker)
                {
                    if (this.timeout != 0)
                    {
                        this.timeout += 100;
                        // Starting from 1, the twentieth tick reaches 2001, about two seconds in.
                        if (this.timeout >= 2000)
                        {
                            timeoutStarter.Dispose();
                            onTimeout(this);
                        }
                        CrashDebugger.WriteLine("Timeout: " + this.timeout);
                    }
                }
        }

        public void stopTimer()
        {
                lock (timeoutLocker)
                {
                    this.timeout = 0;
                    timeoutStarter.Dispose();
                }

        }
    }
}
