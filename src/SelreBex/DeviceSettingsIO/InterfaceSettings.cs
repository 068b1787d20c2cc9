namespace SelreBex.DeviceSettingsIO
{
    /// <summary>
    /// Base class for interface settings
    /// </summary>
    public abstract class InterfaceSettings
    {

        #region Properties

        /// <summary>
        ///  interface is enabled
        /// </summary>
        public bool Enabled { get; internal set; }

        #endregion
    }
}
