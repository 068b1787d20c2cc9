namespace LoggerEngine.DAQCore.DataReceiving
{
    /// <summary>
    /// The address a receiving module binds to.
    /// </summary>
    public enum NetworkAddress
    {
        IP,
        Broadcast,
        /// <summary>
        /// Binds to the port on every local address rather than to one IP.
        /// </summary>
        PortOnly,
    }
}
