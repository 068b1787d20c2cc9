using System;

namespace LoggerEngine.DAQCore.Devices
{
    /// <summary>
    /// Event data for a device that was removed.
    /// </summary>
    public class DeviceRemovedEventArgs : EventArgs
    {
        public DeviceRemovedEventArgs(Device device)
        {
            // Stored exactly as given, with no check, so a null device reaches handlers.
            Device = device;
        }

        /// <summary>
        /// The removed device.
        /// </summary>
        public Device Device { get; }
    }
}
