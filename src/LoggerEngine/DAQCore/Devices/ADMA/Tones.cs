namespace LoggerEngine.DAQCore.Devices.ADMA
{
    /// <summary>
    /// Tones of the braking sounds; the value is the tone's frequency in Hz (None is a pause).
    /// </summary>
    public enum Tones
    {
        /// <summary>
        /// Zero is also the value of an uninitialized Tones, which means a pause.
        /// </summary>
        None = 0,
        F4 = 349,
        H4 = 494,
        C5 = 523,
    }
}
