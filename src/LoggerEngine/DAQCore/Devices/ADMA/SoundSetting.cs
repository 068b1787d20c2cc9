using SelreBex.SoftwareConfiguration;
using SelreBex.SoftwareConfiguration.Items;
using System.Collections.Generic;
using System.Linq;

namespace LoggerEngine.DAQCore.Devices.ADMA
{

    /// <summary>
    /// Manages the user audio configuration for instacne of ADMA Devices. The class contains three user conigurable 
    /// properties and implements methods and properties facilitation the attachment at AdmaDevice instances via Events.
    /// </summary>
    public class SoundSetting
    {
        bool _enabled;
        /// <summary>
        /// Sound defaults to the default tone sequence until configuration says otherwise.
        /// </summary>
        bool _defaultSound = true;
        string _path = string.Empty;
        System.Collections.Generic.List<Tones> _tones = new List<Tones>();
        System.Collections.Generic.List<int> _durations = new List<int>();

        /// <summary>
        /// Gets or sets if the sound of the specific ADMA device shall be played.
        /// </summary>
        [GenericProperty("Enabled", GenericDataType.BOOL)]
        public bool Enabled
        {
            get
            {
                return this._enabled;
            }

            set
            {
                // The change event is raised only on a real change, so assigning the current value
                // again is silent.
                if (this._enabled != value)
                {
                    this._enabled = value;
                    this.OnSoundSettingChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets if the default sound of the specific ADMA device shall be used.
        /// </summary>
        [GenericProperty("Use default sound", GenericDataType.BOOL)]
        public bool DefaultSound
        {
            get
            {
                return this._defaultSound;
            }

            set
            {
                if (this._defaultSound != value)
                {
                    this._defaultSound = value;
                    this.OnSoundSettingChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets the file path of  an audio file which can be played once the ADMADevice activation state changes.
        /// </summary>
        [GenericProperty("Path", GenericDataType.STRING)]
        public string Path
        {
            get
            {
                return this._path;
            }

            set
            {
                if (this._path != value)
                {
                    this._path = value;
                    this.OnSoundSettingChanged();
                }
            }
        }

        /// <summary>
        /// Gets the tone information in terms of notes which can be played once the ADMADevice status changes.
        /// </summary>
        internal IEnumerable<Tones> Tones
        {
            get
            {
                // ToArray returns a snapshot, so callers cannot change the internal list. A later
                // SetDefaultSound does not alter a sequence already being enumerated.
                return this._tones.ToArray();
            }
        }

        /// <summary>
        /// Gets the duration information for a sound cycle in terms of milliseconds.
        /// </summary>
        internal IEnumerable<int> Durations
        {
            get
            {
                return this._durations.ToArray();
            }
        }

        /// <summary>
        /// Set the default sound for an ADMADevice resulting from a lists of Tones and Durations. 
        /// The collections should be as long. If not the last value set will be used for all remaining tones / durations.
        /// </summary>
        internal void SetDefaultSound(List<Tones> tones, List<int> duration)
        {
            // ToList copies both lists, so later changes to the caller's lists do not reach this
            // setting. A null argument throws ArgumentNullException. The two lengths are not
            // checked against each other here.
            _tones = tones.ToList();
            _durations = duration.ToList();
        }

            /// <summary>
            /// Sets data off the ADMADevice.SoundSetting instance provided by the SelreBex.SoftwareConfiguration.Items.ObjectProperty.
            /// </summary>
            internal void SetProperties(ObjectProperty properties, System.Version version)
        {
            // The fields are written directly instead of through the properties, so loading from
            // configuration never raises SoundSettingChanged.
            this._enabled = PropertyHelper.GetPropertyValueBool(properties, "Enabled");
            this._defaultSound = PropertyHelper.GetPropertyValueBool(properties, "Use default sound");
            this._path = PropertyHelper.GetPropertyValueString(properties, "Path");
        }

        /// <summary>
        /// Occurs when one of the sound setting properties changed.
        /// </summary>
        public event System.EventHandler SoundSettingChanged = delegate { };

        /// <summary>
        /// Occurs when the SoundSetting property changed.
        /// </summary>
        protected void OnSoundSettingChanged()
        {
            this.SoundSettingChanged(this, System.EventArgs.Empty);
        }
    }
}
