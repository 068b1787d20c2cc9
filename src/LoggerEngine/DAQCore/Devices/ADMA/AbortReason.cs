namespace LoggerEngine.DAQCore.Devices.ADMA
{
    /// <summary>
    /// Reason why the braking add-on aborted a measurement, as sent in channel 4034 (Abort_Reason). Zero means no abort.
    /// </summary>
    public enum AbortReason
    {
        /// <summary>
        /// Only None is defined. Nonzero values cast from the channel have no named member.
        /// </summary>
        None = 0,
    }
}
