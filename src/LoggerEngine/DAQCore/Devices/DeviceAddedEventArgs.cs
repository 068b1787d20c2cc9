using System;

namespace LoggerEngine.DAQCore.Devices
{
    /// <summary>
    /// Event data for a device that was added.
    /// </summary>
    public class DeviceAddedEventArgs : EventArgs
    {
        public DeviceAddedEventArgs(Device device)
        {
            // Stored as passed in; a null device is not rejected here.
            Device = device;
        }

        /// <summary>
        /// The added device.
        /// </summary>
        public Device Device { get; }
    }
}
