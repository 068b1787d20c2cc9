namespace LoggerEngine.DAQCore.Devices.ADMA
{
    /// <summary>
    /// Events of the braking add-on; each may have its own sound.
    /// </summary>
    public enum BrakeEvent
    {
        /// <summary>
        /// None is zero, so a default-initialised BrakeEvent means no event.
        /// </summary>
        None = 0,
        Armed,
        ArmedAbort,
        BrakingSuccess,
        BrakingFailed,
        VelThreshold1,
        VelThreshold2,
    }
}
