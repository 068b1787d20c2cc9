namespace LoggerEngine.DAQCore.Devices.ADMA
{
    /// <summary>
    /// Quality of a braking result: set by the device (channel 4020) or toggled by the user.
    /// </summary>
    public enum BrakingQuality
    {
        /// <summary>
        /// None is the default; ToggleBrakingResult leaves None unchanged.
        /// </summary>
        None,
        AutoGood,
        AutoBad,
        ManualGood,
        ManualBad,
    }
}
