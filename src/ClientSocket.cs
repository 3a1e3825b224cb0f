/*
 * Keeps one TCP connection to a game server and exchanges ASCII messages, each ended by "|".
 * attemptConnection starts an asynchronous connect, and its callback begins a receive loop.
 * onReceive gathers bytes into a buffer and cuts out whole messages. It takes the first as this
 * client's ID and passes the rest through processMessage to dataReceived. Outgoing text is
 * prefixed with the ID and sent one message at a time, with later messages queued under a lock
 * until onSent starts them.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Collections;
using System.Text;
using System.Collections.Generic;
using System.Text.RegularExpressions;
namespace Little_Strike
{
    class ClientSocket : IHiddenSocket
    {
        /// <summary>
        /// Codes passed as the first argument of connectionInfo. The second argument is the socket
        /// for ESTABLISHED, an Exception for ERROR, the raw text for NOID and NOCONNECT, the ID for
        /// HASID, and null for CLOSED.
        /// </summary>
        public const int ESTABLISHED = 1;
        public const int CLOSED = 2;
        public const int ERROR = 3;
        public const int NOCONNECT = 4;
        public const int NOID = 5;
        public const int HASID = 6;
        public const String DELIMITER = "|";
        IPEndPoint serverIP;
        Socket client;
        byte[] receiveInfo = new byte[1024];
        Queue<byte[]> messages;
        bool isSending;
        /// <summary>
        /// Stays -1 until a received message parses as an integer. It prefixes every outgoing
        /// message, so text sent before that carries -1.
        /// </summary>
        int myID = -1;
        /// <summary>
        /// Guards messages and isSending, which are touched both by sendData callers and by onSent
        /// on the callback's thread.
        /// </summary>
        Object locker;
        public event dataReceivedHandler dataReceived;
        /// <summary>
        /// Carries the text after the last delimiter of a read until the rest of that message
        /// arrives.
        /// </summary>
        String buffer;
        public event connectionInfoHandler connectionInfo;

        private void onConnectionInfo(int type, Object o)
        {
            if (connectionInfo != null)
            {
                connectionInfo(type, o);
            }
        }

        public ClientSocket(IPAddress theIP, int thePort)
        {
            serverIP = new IPEndPoint(theIP, thePort);
            client = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            client.NoDelay = true;
            messages = new Queue<byte[]>();
            isSending = false;
            locker = new Object();
            buffer = "";
        }

        public int getID()
        {
            return myID;
        }

        public void attemptConnection()
        {
            try
            {
                client.BeginConnect(serverIP, new AsyncCallback(connect), null);
            }
            catch (SocketException e)
            {
                onConnectionInfo(ERROR, new Exception("Client Attempt Connection",e));
                close();
            }
        }

        void connect(IAsyncResult result)
        {
            try {
                client.EndConnect(result);
                onConnectionInfo(ESTABLISHED, client);
                client.BeginReceive(receiveInfo, 0, receiveInfo.Length, SocketFlags.None, new AsyncCallback(onReceive), null);
            } catch (SocketException e)
            {
                onConnectionInfo(ERROR, new Exception("Server connected", e));
                close();
            }

            
        }

        void onReceive(IAsyncResult result)
        {
            try
            {
                int readSize = client.EndReceive(result);
                if (readSize == 0) { close(); return; } // the server closed the connection

                String theMessage = Encoding.ASCII.GetString(receiveInfo);
                theMessage = theMessage.Substring(0, readSize);

                CrashDebugger.WriteLine("ClientSocket received: " + theMessage);
                buffer += theMessage;
                // Cuts out each complete message. For example, buffer "3|5:2:hi|5:2" yields "3"
                // and "5:2:hi" and leaves "5:2" for the next read.
                while (buffer.Contains(DELIMITER))
                {
                    String rawMessage = "";
                    while (("" + buffer[0]) != DELIMITER)
                    {
                        rawMessage += buffer[0];
                        buffer = buffer.Substring(1);
                    }
                    buffer = buffer.Substring(1);//remove delimiter itself
                    CrashDebugger.WriteLine("Message decoded: " + rawMessage);
                    // If the ID text is not an integer, NOID is raised, myID stays -1 and the text
                    // still goes to processMessage, so the next message is tried as the ID again.
                    if (myID == -1)
                    {
                        if (!int.TryParse(rawMessage, out myID))
                        {
                            myID = -1;
                            onConnectionInfo(NOID, rawMessage);
                        }
                        else
                        {
                            onConnectionInfo(HASID, myID);
                            continue; // messages after the ID in this read are handled next
                        }
                    }

                    // A false result comes only from protocol 0 and closes the connection.
                    if (!processMessage(rawMessage))
                    {
                        close();
                    }
                }
                Array.Clear(receiveInfo, 0, receiveInfo.Length);
                client.BeginReceive(receiveInfo, 0, receiveInfo.Length, SocketFlags.None, new AsyncCallback(onReceive), null);
            } catch (SocketException e)
            {
                onConnectionInfo(ERROR, new Exception("Client received", e));
                close();
            } catch (ObjectDisposedException) {
                
            }
        }

        /// <summary>
        /// Splits "sender:protocol:body", so "5:2:hello" raises dataReceived(2, 5, "hello"). Text
        /// that does not match goes out whole as protocol 1 from sender 0. A protocol too large for
        /// int goes out whole as protocol 1 with the parsed sender.
        /// </summary>
        bool processMessage(String message)
        {
            Regex rx = new Regex(@"^(-?\d+):(\d+):(.*)$");
            Match ma = rx.Match(message);
            int sender;
            // A sender too large for int is taken as text that does not match.
            if (ma.Success && int.TryParse(ma.Groups[1].Value, out sender))
            {
                int protocol;
                if (int.TryParse(ma.Groups[2].Value, out protocol))
                {
                    if (protocol == 0) return false;
                    if (dataReceived != null)
                    {
                        dataReceived(protocol, sender, ma.Groups[3].Value);
                    }
                }
                else if (dataReceived != null)
                {
                    dataReceived(1, sender, message);
                }
            }
            else
            {
                if (dataReceived != null)
                {
                    dataReceived(1, 0, message);
                }
            }
            return true;
        }

        /// <summary>
        /// CLOSED is raised before the socket closes. This runs after socket errors, an empty read
        /// or protocol 0.
        /// </summary>
        public void close()
        {
            onConnectionInfo(CLOSED, null);
            client.Close();
        }

        public void sendData(int protocol, String m)
        {
            // With myID 3, sendData(2, "hi") becomes "3:2:hi", and the byte overload adds the
            // delimiter to give "3:2:hi|".
            sendData(protocol+":"+m);
        }

        public void sendData(String s)
        {
            sendData(Encoding.ASCII.GetBytes(myID+":"+s));
        }

        void sendData(byte[] data)
        {

            // When not connected nothing is queued, and the text is handed back through NOCONNECT.
            if (client.Connected)
            {
                try
                {
                    lock (locker)
                    {
                        data = Encoding.ASCII.GetBytes(Encoding.ASCII.GetString(data) + DELIMITER);
                        // Only one BeginSend is outstanding at a time. While one is, new messages
                        // wait in the queue, which keeps them in the order sendData was called.
                        if (isSending)
                        {
                            CrashDebugger.WriteLine("Client: " + Encoding.ASCII.GetString(data) + " queued.");
                            messages.Enqueue(data);
                            return;
                        }
                        else
                        {
                            isSending = true;
                            CrashDebugger.WriteLine("Client sending: " + Encoding.ASCII.GetString(data));
                            client.BeginSend(data, 0, data.Length, SocketFlags.None, new AsyncCallback(onSent), null);
                        }
                    }
                }
                catch (SocketException e)
                {
                    onConnectionInfo(ERROR, new Exception("Client send", e));
                }
            }
            else onConnectionInfo(NOCONNECT, Encoding.ASCII.GetString(data));
        }

        void onSent(IAsyncResult result)
        {
            try
            {
                client.EndSend(result);
                CrashDebugger.WriteLine("sent finished.");
                lock (locker)
                {
                    // The next queued message starts from inside the lock, so no sendData call can
                    // start its own send in between. isSending is cleared only once the queue is
                    // empty.
                    if (messages.Count > 0)
                    {
                        byte[] b = messages.Dequeue();
                        CrashDebugger.WriteLine("Now sending: " + Encoding.ASCII.GetString(b));
                        client.BeginSend(b, 0, b.Length, SocketFlags.None, new AsyncCallback(onSent), null);
                        return;
                    }
                    else isSending = false;
                }
            }
            catch (SocketException e)
            {
                onConnectionInfo(ERROR, new Exception("Client sent", e));
                close();
            }
        }
    }
}
