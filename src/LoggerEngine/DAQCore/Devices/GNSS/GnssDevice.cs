/*
 * A GNSS device type with no settings of its own: it reports its settings as applied from the
 * start, and applying settings only raises DeviceSettingsApplied.
 */
using SelreBex.DataInterpretation;
using SelreBex.Logging;
using SelreBex.SoftwareConfiguration.Attributes;
using SelreBex.SoftwareConfiguration.Items;
using LoggerEngine.DAQCore.DataReceiving;
using LoggerEngine.DAQCore.DataReceiving.UDP;
using LoggerEngine.DAQCore.DataWriting;
using System;

namespace LoggerEngine.DAQCore.Devices.GNSS
{
    [SpecificObjectType("GNSS")]
    public class GnssDevice : Device
    {
        /// <summary>
        /// Reading or writing SettingsLoading throws NotSupportedException, as do
        /// SetObjectProperties and GetDeviceID, so callers must not use them on this type.
        /// </summary>
        public override bool SettingsLoading 
        { 
            get => throw new NotSupportedException(); 
            protected set => throw new NotSupportedException(); 
        }

        public override bool SettingsApplied { get; protected set; } = true;

        public GnssDevice(MainOperations mainOps) : base(mainOps)
        {
            DeviceType = SelreBex.DeviceType.GNSS;
        }

        public override void ApplySettings()
        {
            OnDeviceSettingsApplied();
        }

        public override void SetObjectProperties(ObjectProperty objectProperty, Version configVersion)
        {
            throw new NotSupportedException();
        }

        internal override string GetDeviceID()
        {
            throw new NotSupportedException();
        }

        #region IDisposable Support

        private bool disposedValue;
        /// <summary>
        /// Guarded by its own flag, then hands over to Device.Dispose for the data links and
        /// writers.
        /// </summary>
        protected override void Dispose(bool disposing)
        {

            if (!disposedValue)
            {
                if (disposing)
                {
                    base.Dispose(disposing);
                }

                disposedValue = true;
            }
        }

        #endregion IDisposable Support
    }
}
