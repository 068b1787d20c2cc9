namespace LoggerEngine.DAQCore.DataReceiving
{
    /// <summary>
    /// State of a receiving module.
    /// </summary>
    public enum ReceivingModuleState
    {
        /// <summary>
        /// Initial state, and also the state after any bind failure other than address already in
        /// use.
        /// </summary>
        NotInitialised,
        Open,
        /// <summary>The address is already in use.</summary>
        Occupied,
        NotExisting,
    }
}
