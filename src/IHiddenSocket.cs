using System;
using System.Linq;

namespace Little_Strike {
    /** IHiddenSocket
     * Provides an interface for ClientSocket and ServerSocket.
     */
    public interface IHiddenSocket {
        event dataReceivedHandler dataReceived;
        /// <summary>
        /// Info is typed Object, so handlers must cast it to whatever the type code implies.
        /// </summary>
        event connectionInfoHandler connectionInfo;

        void attemptConnection();
        void close();
        /// <summary>
        /// This overload also carries a protocol number.
        /// </summary>
        void sendData(int protocol, String message);
        void sendData(String message);
    }

    // Connection Data Event Handler, for sending info about the connection.
    public delegate void connectionInfoHandler(int type, Object info);

    // Data Received Event Handler, for receiving data from the socket.
    public delegate void dataReceivedHandler(int type, int clientID, String message);
}
