namespace LoggerEngine.DAQCore.Devices.ADMA
{
    /// <summary>
    /// Hardware state of the ADMA or its GNSS, observed in the ADMAnet stream.
    /// </summary>
    public enum HWState
    {
        /// <summary>
        /// NONE is the zero value, so it is the state before anything has been observed.
        /// </summary>
        NONE,
        OK,
        WARNING,
        ERROR,
    }
}
