/*
 * Holds the device's network data-output settings: data rate, format identifier and format
 * version. ResultState starts as NotRequested and FormatID as UNKNOWN until they are filled;
 * FormatID is the only one with a public setter.
 */
using SelreBex.DeviceSettingsIO.ContentProvider;
using System;

namespace SelreBex.DeviceSettingsIO.ADMA
{
    /// <summary>
    /// Generic ADMA Data Output settings
    /// </summary>
    public class ADMANetDataOutputSettings : GenericDataOutputSettings
    {

        public ADMADataRates DataRate { get; internal set; }

        public ContentState ResultState { get; internal set; } = ContentState.NotRequested;

        public FormatID FormatID { get; set; } = FormatID.UNKNOWN;

        public Version FormatVersion { get; internal set; } = new Version();
    }
}
