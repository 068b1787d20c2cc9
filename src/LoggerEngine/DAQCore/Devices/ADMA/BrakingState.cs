namespace LoggerEngine.DAQCore.Devices.ADMA
{
    /// <summary>
    /// State of the braking add-on, as sent in channel 4033 (Braking_State).
    /// </summary>
    public enum BrakingState
    {
        /// <summary>
        /// Members count upward from Idle = 0, so inserting or reordering one shifts every later
        /// value.
        /// </summary>
        Idle = 0,
        PreArmed,
        Armed,
        Braking,
        ResultsCalculated,
        MeasurementStoppedByBrakePedal,
    }
}
