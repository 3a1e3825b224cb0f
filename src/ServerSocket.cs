using System;
using System.Net;
using System.Net.Sockets;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using System.Diagnostics;

namespace Little_Strike
{
/// <summary>
/// Accepts TCP clients and gives each an id equal to its index in clients. Each '|'-terminated
/// message from one client is relayed to all the others.
/// </summary>
public class ServerSocket : IHiddenSocket
{
    public const int ESTABLISHED = 1;
    public const int CLOSED = 2;
    public const int ERROR = 3;
    public const int NOCONNECT = 4;
    public const int NOID = 5;

    public const string DELIMITER = "|"; //makes it easier to change the delimiter being used

    private IPEndPoint ip;
    private Socket server;
    private List<SocketWrapper> clients;
    private List<string> blacklist;

    //Events
    public event dataReceivedHandler dataReceived; //the event for data being sent from a client to the server
    public event connectionInfoHandler connectionInfo; //the event for connection info to be sent up to the form

    //constructor
    public ServerSocket(IPAddress theIP, int port)
    {
        clients = new List<SocketWrapper>();
        ip = new IPEndPoint(theIP, port);
        server = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);

        server.Bind(ip);
        server.Listen(4);
        server.NoDelay = true;
        blacklist = new List<string>();
    }
    //tries to connect an incoming client to this socket
    public void attemptConnection()
    {
        // Starts a single accept. After a successful accept, connect does not start another, so
        // call this again for each further client.
        server.BeginAccept(new AsyncCallback(connect), null);
    }
    //callback function that handles successful connections. This creates the sendinfo code and sends it to the client
    private void connect(IAsyncResult result)
    {
        Socket theClient = null;
        try
        {
            //gets the client connection info and the mac address associated with their IP address
            theClient = server.EndAccept(result);
            IPEndPoint ep = theClient.RemoteEndPoint as IPEndPoint;
            // The MAC comes from the arp table for the remote IP and is null when arp shows no
            // entry.
            string theMAC = GetMacAddress(ep.Address.ToString());

            lock (blacklist) //a timeout adds to it on a timer thread
            {
                foreach (string s in blacklist)
                {
                    // A null MAC never matches, so a client whose MAC cannot be resolved is never
                    // rejected.
                    if (s != null && theMAC != null && s == theMAC)
                    {
                        theClient.Close();
                        attemptConnection();
                        return;
                    }
                }
            }

            theClient.NoDelay = true;

            // Clients are never removed from the list, so an id stays a valid index and a closed
            // client keeps its slot.
            int id = clients.Count;
            SocketWrapper theWrapper = new SocketWrapper(theClient, id);
            theWrapper.onTimeout += new timeoutHandler(sw_onTimeout);
            theWrapper.MACAddress = theMAC;
            // Replaced rather than mutated, so enumerations on other threads keep their snapshot.
            clients = new List<SocketWrapper>(clients) { theWrapper }; //add to a new client list, so that loops over the old one on other threads go on
            lock (theWrapper.locker)
            {
                // isSending is set under the lock before the id goes out, so any sendData to this
                // client queues behind it and the id always arrives first.
                theWrapper.isSending = true;
                byte[] data = Encoding.ASCII.GetBytes(id + DELIMITER); //encode the id with the delimiter
                theClient.BeginSend(data, 0, data.Length, SocketFlags.None, new AsyncCallback(onSent), theClient); //send before receiving to handle the possibility of incoming packets coming in the middle of sending the id
            }
            onConnectionInfo(ESTABLISHED, id); //report successful connection to the subscribers

            theClient.BeginReceive(theWrapper.receiveInfo, 0, theWrapper.receiveInfo.Length, SocketFlags.None, new AsyncCallback(onReceive), theClient);

        }
        catch (SocketException ex)
        {
            if (theClient != null)
            {
                theClient.Close();
            }
            onConnectionInfo(ERROR, new Exception("Client connected", ex));
        }
        catch (ObjectDisposedException)
        {
            // The listening socket was closed, so no further accept is started.
            return;
        }
    }

    private void sw_onTimeout(SocketWrapper theWrapper)
    {
        // The client is not closed here. onSent closes a client whose timeout is 2000 or more once
        // its send queue is empty.
        sendData("\r\nThis is not Tamsin", theWrapper.clientID);
        lock (blacklist)
        {
            blacklist.Add(theWrapper.MACAddress);
        }
    }

    /* Callback function that handles incoming messages being sent to the server. Receive info will contain the protocol command
     * id needed for passing to the MainPage */
    private void onReceive(IAsyncResult result)
    {
        Socket theSocket = (Socket)result.AsyncState;
        try
        {
            int bytesRead = theSocket.EndReceive(result);
            if (bytesRead == 0) { close(theSocket); return; } // the client closed the connection
            SocketWrapper theWrapper = null;

            foreach (SocketWrapper sw in clients)
            {
                if (sw.theSocket == theSocket)
                {
                    theWrapper = sw;
                    break;
                }
            }
            //get the message, then clear the receiving buffer
            string message = System.Text.Encoding.ASCII.GetString(theWrapper.receiveInfo);
            // Only the bytes actually read count, because the receive buffer is reused.
            message = message.Substring(0, bytesRead);
            CrashDebugger.WriteLine("Serversocket receive: " + message);

            // Partial messages carry over between reads. Reading "3:5:ab" then "c|4:" handles
            // "3:5:abc" and keeps "4:".
            theWrapper.buffer += message;

            // Recipients are every other client, closed ones included, and are fixed for this
            // whole read. Index j is the client id.
            List<int> clientIDs = new List<int>();
            for (int j = 0; j < clients.Count; j++)
            {
                Socket clientSocket = clients[j].theSocket;
                if (clientSocket != theSocket)
                {
                    clientIDs.Add(j);
                }
            }

            while(theWrapper.buffer.Contains(DELIMITER))
            {
                string buffMessage = "";
                // This loop ends because the outer condition guarantees a delimiter is still in
                // the buffer.
                while (theWrapper.buffer[0] + "" != DELIMITER)
                {
                    buffMessage += theWrapper.buffer[0];
                    theWrapper.buffer = theWrapper.buffer.Substring(1);
                }
                CrashDebugger.WriteLine("Message decoded: " + buffMessage);
                theWrapper.buffer = theWrapper.buffer.Substring(1);
                int protocol = processMessage(buffMessage);
                // A protocol of 0 closes the sender, but the message is still relayed below.
                if(protocol == 0)
                {
                    close(theSocket);
                }
                else if(protocol == MainPage.JOIN)
                {
                    theWrapper.stopTimer();
                }

                foreach(int cID in clientIDs)
                {
                    // The default addDelimiter puts the '|' back, and the text is relayed without
                    // a packet id prefix.
                    sendData(Encoding.ASCII.GetBytes(buffMessage), cID);
                }
            }
            
            // Cleared so that bytes from this read cannot show up in a shorter later one.
            Array.Clear(theWrapper.receiveInfo, 0, theWrapper.receiveInfo.Length);
            theSocket.BeginReceive(theWrapper.receiveInfo, 0, theWrapper.receiveInfo.Length, SocketFlags.None, new AsyncCallback(onReceive), theSocket);
        }
        catch (SocketException ex)
        {
            onConnectionInfo(ERROR, new Exception("Server received", ex));
            close(theSocket);
        }
        catch (ObjectDisposedException)
        {
            return;
        }
    }

    private int processMessage(string message)
    {
        // The format is "sender:protocol:data", and sender may be negative. "-1:7:hi" gives sender
        // -1, protocol 7, data "hi".
        Regex format = new Regex(@"^(-?\d+):(\d+):(.*)$");
        Match reg = format.Match(message); //turns the message from the client into groups based on the delimiters
        int sender;

        if (reg.Success && int.TryParse(reg.Groups[1].Value, out sender)) //a sender beyond int is taken as text that does not match
        {
            int protocol;
            if (int.TryParse(reg.Groups[2].Value, out protocol))
            {
                if (dataReceived != null)
                {
                    dataReceived(protocol, sender, reg.Groups[3].Value);
                }
            }
            else
            {
                if (dataReceived != null)
                {
                    dataReceived(1, sender, message); //sends this info to the MainPage to handle commands
                }
            }
            return protocol;
        }
        else
        {
            if (dataReceived != null)
            {
                dataReceived(1, 0, message); //send data up to the MainPage
            }
        }
        return 1;
    }

    //closes all connected clients and this socket
    public void close()
    {
        foreach (SocketWrapper sw in clients) //close all clients
        {
            try
            {
                sw.theSocket.Close();
            }
            catch (SocketException ex)
            {
                onConnectionInfo(ERROR, new Exception("Server close", ex));
            }
        }
        // The id is passed as the string "-1" here, while single-client closes pass an int.
        onConnectionInfo(CLOSED, "-1");
        server.Close();
    }

    //closes the socket of a single client
    public void close(int clientID)
    {
        Socket theClient = clients[clientID].theSocket;
        try
        {
            if (theClient.Connected)
            {
                theClient.Close();
            }
            onConnectionInfo(CLOSED, clientID);
        }
        catch (SocketException ex)
        {
            onConnectionInfo(ERROR, new Exception("Server close", ex));
        }

    }

    //closes the given client socket
    public void close(Socket theSocket)
    {
        // Stays -5 if the socket is not in clients, and -5 is then what gets reported.
        int clientId = -5;
        foreach (SocketWrapper sw in clients)
        {
            if (sw.theSocket == theSocket)
            {
                clientId = sw.clientID;
            }
        }

        try
        {
            if (theSocket.Connected)
            {
                theSocket.Close();
            }
            onConnectionInfo(CLOSED, clientId);
        }
        catch (SocketException ex)
        {
            onConnectionInfo(ERROR, new Exception("Server close", ex));
        }
    }

    //sends data to the client with the protocol, packet ID, and data delimited
    public void sendData(int protocol, string m)
    {
        sendData(protocol, m, -1, -1);
    }

    public void sendData(int protocol, string m, int clientID = -1, int packetID = -1)
    {
        // Wire form is "packetID:protocol:m|". sendData(3, "hi", 0, 7) sends "7:3:hi|" to client
        // 0, and the default packetID gives "-1:3:hi|".
        sendData(protocol + ":" + m, clientID, packetID);
    }

    public void sendData(string s)
    {
        sendData(s, -1, -1);
    }
    //sends data to the client with data delimited, bypassing the MainPage to add protocol
    public void sendData(string s, int clientID = -1, int packetID = -1)
    {
        sendData(Encoding.ASCII.GetBytes(packetID + ":" + s), clientID, true);
    }
    //sends data to the client with data delimited, bypassing the MainPage to add protocol
    private void sendData(byte[] data, int clientID = -1, bool addDelimiter = true)
    {
        // -1 broadcasts to every index, closed clients included, which report NOCONNECT. Each
        // recursive call appends the delimiter once.
        if (clientID == -1)
        {
            for (int i = 0; i < clients.Count; i++)
            {
                sendData(data, i);
            }
            return;
        }
        if (clientID >= clients.Count)
        {
            onConnectionInfo(NOID, clientID);
            return;
        }
        try
        {
            Socket client = clients[clientID].theSocket;
            if (client.Connected)
            {
                lock (clients[clientID].locker)
                {
                    if (addDelimiter)
                    {
                        // Appended inside the lock, once per call, so queued data already ends
                        // with the delimiter.
                        data = Encoding.ASCII.GetBytes(Encoding.ASCII.GetString(data) + DELIMITER);
                    }
                    // At most one BeginSend is in flight per client. Later data queues in order
                    // and onSent drains it.
                    if (!clients[clientID].isSending)
                    {
                        CrashDebugger.WriteLine("Sending " + Encoding.ASCII.GetString(data) + " to " + clientID);
                        clients[clientID].isSending = true;
                        client.BeginSend(data, 0, data.Length, SocketFlags.None, new AsyncCallback(onSent), client);
                    }
                    else
                    {
                        CrashDebugger.WriteLine("Server: " + Encoding.ASCII.GetString(data) + " queued.");
                        clients[clientID].messages.Enqueue(data);
                    }
                }
            }
            else
            {
                onConnectionInfo(NOCONNECT, Encoding.ASCII.GetString(data));
            }
        }
        catch (SocketException ex)
        {
            onConnectionInfo(ERROR, new Exception("Server sending", ex));
            close(clientID);
        }
    }

    //callback function when the server sends data
    private void onSent(IAsyncResult result)
    {
        Socket theSocket = (Socket)result.AsyncState;
        try
        {
            theSocket.EndSend(result);
            int clientID = -2;
            foreach (SocketWrapper sw in clients)
            {
                if (sw.theSocket == theSocket)
                {
                    clientID = sw.clientID;
                }
            }
            CrashDebugger.WriteLine("Sent to client: " + clientID);
            lock (clients[clientID].locker)
            {
                if (clients[clientID].messages.Count > 0)
                {
                    // isSending stays true while queued data remains. It is only cleared when the
                    // queue is empty.
                    byte[] data = clients[clientID].messages.Dequeue();
                    CrashDebugger.WriteLine("Sent finished. Now sending: " + Encoding.ASCII.GetString(data));
                    theSocket.BeginSend(data, 0, data.Length, SocketFlags.None, new AsyncCallback(onSent), theSocket);
                }
                else if (clients[clientID].timeout >= 2000)
                {
                    close(clientID);
                }
                else
                {
                    clients[clientID].isSending = false;
                }
            }
        }
        catch (SocketException ex)
        {
            onConnectionInfo(ERROR, new Exception("Server Send", ex));
            close(theSocket);
        }
        catch (ObjectDisposedException)
        {
            return;
        }
    }

    //fires the connection info that will update the form
    private void onConnectionInfo(int type, object o)
    {
        if (connectionInfo != null)
        { 
            connectionInfo(type, o);
        }
    }

    public static string GetMacAddress(string ipAddress)
    {
        string macAddress = string.Empty;
        IPAddress parsedAddress;
        // A string that is not an IP returns null without running arp.
        if (!IPAddress.TryParse(ipAddress, out parsedAddress))
            return null;
        Process pProcess = new System.Diagnostics.Process();
        pProcess.StartInfo.FileName = "arp";
        pProcess.StartInfo.Arguments = "-a " + parsedAddress.ToString();
        pProcess.StartInfo.UseShellExecute = false;
        pProcess.StartInfo.RedirectStandardOutput = true;
        pProcess.StartInfo.CreateNoWindow = true;
        pProcess.Start();
        string strOutput = pProcess.StandardOutput.ReadToEnd();
        pProcess.WaitForExit();
        pProcess.Dispose();
        // Splitting on '-' expects only the three dashes of arp's interface header before the MAC.
        // The last two characters of piece 3 are the first octet, pieces 4 to 7 the middle ones,
        // and the first two characters of piece 8 the last, giving for example
        // "aa-bb-cc-dd-ee-ff".
        String[] substrings = strOutput.Split(new Char[] { '-' });

        // Fewer than 9 pieces means no MAC was listed, so the result is null.
        if (substrings.Length >= 9)
        {
            macAddress = substrings[3].Substring(Math.Max(0, substrings[3].Length - 2))
                     + "-" + substrings[4] + "-" + substrings[5] + "-" + substrings[6]
                     + "-" + substrings[7] + "-"
                     + substrings[8].Substring(0, 2);
            return macAddress;
        }

        else
            return null;
    }
}
}
