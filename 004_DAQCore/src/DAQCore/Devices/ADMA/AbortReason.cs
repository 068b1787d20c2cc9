namespace LoggerEngine.DAQCore.Devices.ADMA
{
    /// <summary>
    /// Reason why the braking add-on aborted a measurement, as sent in channel 4034 (Abort_Reason). Zero means no abort.
    /// </summary>
    /// <remarks>The project names one abort condition: the longitudinal acceleration (AXH) above the configured abort limit
    /// (status channel 4005, setting "Abort - AXH Limit"). Other values the device sends stay numbers.</remarks>
    public enum AbortReason
    {
        None = 0,
        AXHAboveAbortLimit = 1,
    }
}
