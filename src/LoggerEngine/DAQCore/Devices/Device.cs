/*
 * Defines the data-link type and stream-type enums, the exception for compare-value calls on
 * single streams, and the abstract Device base. A Device reaches DeviceOperations through
 * MainOperations. It uses them to draw its ID at construction and to vet later ID changes. It
 * keeps the data links and standard writers it owns and disposes both, and subclasses raise the
 * settings-applied, loaded and timeout events through protected helpers.
 */
using SelreBex.DataInterpretation;
using SelreBex.HWInterfaceTracing.GenericSpecification;
using SelreBex.Logging;
using SelreBex.SoftwareConfiguration;
using SelreBex.SoftwareConfiguration.Attributes;
using SelreBex.SoftwareConfiguration.Items;
using SelreBex.DataInterpretation.GNSS;
using LoggerEngine.DAQCore.DataReceiving;
using LoggerEngine.DAQCore.DataReceiving.UDP;
using LoggerEngine.DAQCore.DataWriting;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Threading.Tasks.Dataflow;
using System;
using SelreBex.DataInterpretation.ADMA;
using SelreBex.DataInterpretation.ACOM;
using LoggerEngine.DAQCore.Devices.ADMA;
using System.Linq;

namespace LoggerEngine.DAQCore.Devices
{
    /// <summary>
    /// DataLinkBase builds a receiving chain only for UDP. For NONE, which is the
    /// DataLinkConfiguration default, it tears down the receiving module and the source filter.
    /// </summary>
    public enum DataLinkType
    {
        NONE = 0,
        UDP,
    }

    /// <summary>
    /// With Single, DataLinkConfiguration forces ChannelToInterlace to 0, and its channel
    /// compare-value getter and setter throw.
    /// </summary>
    public enum DataLinkStreamType
    {
        Single,
        Interlaced,
    }

    /// <summary>
    /// Thrown by DataLinkConfiguration when a channel compare value is set or read on a Single
    /// stream.
    /// </summary>
    public class WrongDataLinkStreamTypeException : Exception
    {
        public WrongDataLinkStreamTypeException()
        {
        }

        public WrongDataLinkStreamTypeException(string message) : base(message)
        {
        }

        public WrongDataLinkStreamTypeException(string message, Exception inner) : base(message, inner)
        {
        }
    }

    public abstract class Device : IDisposable
    {
        protected MainOperations mainOperations = null;
        protected DAQOperations daqOperations = null;
        protected DeviceOperations deviceOperations = null;

        /// <summary>
        /// Assigned from DeviceOperations.GetNextID in the constructor and changed afterwards only
        /// by SetID; DataLinkBase uses it as the log source key.
        /// </summary>
        [GenericProperty("Device ID", SelreBex.SoftwareConfiguration.GenericDataType.INT)]
        public int ID { get; private set; }

        [GenericProperty("Praefix", SelreBex.SoftwareConfiguration.GenericDataType.STRING)]
        public string Präfix { get; set; } = string.Empty;

        public SelreBex.DeviceType DeviceType { get; protected set; }

        public abstract bool SettingsLoading { get; protected set; }

        public abstract bool SettingsApplied { get; protected set; }

        /// <summary>
        /// Event fired when new settings are applied. 
        /// </summary>
        public event EventHandler<EventArgs> DeviceSettingsApplied = delegate { };

        /// <summary>
        /// Settings are loaded.
        /// </summary>
        public event EventHandler<EventArgs> DeviceSettingsLoaded = delegate { };


        /// <summary>
        /// Timeout while loading settings.
        /// </summary>
        public event EventHandler<EventArgs> DeviceSettingsLoadingTimeout = delegate { };

        /// <summary>
        /// List with all data lines. offen for gapless recording.
        /// </summary>
        protected List<DataLinkBase> dataLinks = new List<DataLinkBase>();

        /// <summary>
        /// List with spezial writers.
        /// </summary>
        [ListProperty("Standard Recorder", PropertyDataType.OBJECT)]
        protected List<ScheduledWriterBase> standardWriters = new List<ScheduledWriterBase>();

        /// <summary>
        /// mainOperations must expose DAQOperations and its DeviceOperations, since both are read
        /// here before the ID is drawn.
        /// </summary>
        protected Device(MainOperations mainOperations)
        {
            this.mainOperations = mainOperations;
            daqOperations = mainOperations.DAQOperations;
            deviceOperations = daqOperations.DeviceOperations;
            ID = deviceOperations.GetNextID();
        }

        public List<ScheduledWriterBase> GetStandardWriters()
        {
            // Returns a new list, so callers can add or remove entries without altering
            // standardWriters; the writer objects themselves are shared.
            return standardWriters.ToList<ScheduledWriterBase>();
        }

        public DataWriting.Message.ProgramMessageScheduledWriter GetProgramMessageWriter()
        {
            // Scans in list order and returns the first ProgramMessageScheduledWriter, or null if
            // none is present.
            foreach (var writer in standardWriters)
            {
                if (writer is DataWriting.Message.ProgramMessageScheduledWriter resultWriter)
                {
                    return resultWriter;
                }
            }
            return null;
        }

        /// <summary>
        /// Set the new id for device.
        /// </summary>
        /// <param name="id">the new id</param>
        /// <returns>true ok, false something went wrong (device id already in use.)</returns>
        public bool SetID(int id)
        {
            // Checked before IsIDUsed so that setting the current ID again succeeds. Example: with
            // ID 3, SetID(3) returns true, while SetID(5) returns false if 5 is in use and ID
            // stays 3.
            if (ID == id)
            {
                return true;
            }

            if (deviceOperations.IsIDUsed(id))
            {
                return false;
            }

            ID = id;

            return true;
        }

        /// <summary>
        /// DataLinkBase puts this value in square brackets at the start of its log messages.
        /// </summary>
        internal abstract string GetDeviceID();

        /// <summary>
        /// Apply configurated settings.
        /// </summary>
        public abstract void ApplySettings();

        /// <summary>
        /// Get called if the settings are applied.
        /// </summary>
        protected void OnDeviceSettingsApplied()
        {
            // The events start with an empty delegate, so raising them with no subscribers needs
            // no null check.
            DeviceSettingsApplied(this, EventArgs.Empty);
        }

        /// <summary>
        /// Get called if the settings are loaded.
        /// </summary>
        protected void OnSettingsLoaded()
        {
            DeviceSettingsLoaded(this, EventArgs.Empty);
        }

        /// <summary>
        /// Get called if loading the settings timed out.
        /// </summary>
        protected void OnSettingsLoadingTimeout()
        {
            DeviceSettingsLoadingTimeout(this, EventArgs.Empty);
        }

        public abstract void SetObjectProperties(ObjectProperty objectProperty, Version configVersion);

        private bool disposedValue;

        protected virtual void Dispose(bool disposing)
        {
            // disposedValue makes repeated Dispose calls no-ops; each data link is disposed before
            // each standard writer.
            if (!disposedValue)
            {
                if (disposing)
                {
                    foreach (var link in dataLinks)
                    {
                        link.Dispose();
                    }

                    foreach (var link in standardWriters)
                    {
                        link.Dispose();
                    }
                }

                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
