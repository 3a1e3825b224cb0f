namespace Little_Strike {
    /** timeoutHandler
     * 
     * Provides a clean interface for handling times out within the HiddenBoon.NET framework.
     */
    public delegate void timeoutHandler(SocketWrapper theWrapper);
}
