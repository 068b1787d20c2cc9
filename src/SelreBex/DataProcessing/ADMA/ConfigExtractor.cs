using SelreBex.DataInterpretation;
using SelreBex.DataInterpretation.ADMA;
using SelreBex.Logging;
using System.Text;

namespace SelreBex.DataProcessing.ADMA
{
    public class ConfigExtractedEventArgs : EventArgs
    {
        public ExtractedADMAConfiguration ADMAConfiguration { get; private set; }

        public ConfigExtractedEventArgs(ExtractedADMAConfiguration admaConfiguration)
        {
            ADMAConfiguration = admaConfiguration;
        }
    }

    /// <summary>
    /// Rebuilds the ADMA configuration from the slices carried in successive samples.
    /// ConfigExtracted is raised once every byte has been seen.
    /// </summary>
    public class ConfigExtractor
    {
        // public events
        public event EventHandler<ConfigExtractedEventArgs> ConfigExtracted = delegate { };
        /// <summary>
        /// Both events start with an empty handler, so Invoke needs no null check.
        /// </summary>
        public event EventHandler ConfigIncomplete = delegate { };

        // public properties
        public int Count { get { return _configurations.Count; } }
        /// <summary>
        /// Returns a copy, so later additions do not change what the caller holds.
        /// </summary>
        public IEnumerable<ExtractedADMAConfiguration> Configurations => _configurations.ToList();

        // private variables
        private byte[] _configData;
        private bool[] _configDataValid;
        private decimal _currentTimeMS = 0.0M;
        private readonly List<ExtractedADMAConfiguration> _configurations = [];
        private bool _resetCollection = false;
        private ConfigExtractionStates _state = ConfigExtractionStates.INIT_COLLECTING;
        private bool _previousConfigChanged = false;

        // private objects
        private readonly object _lockAddADMADataSample = new();

        // public method
        public void ResetCollectingConfigs()
        {
            lock (_lockAddADMADataSample)
            {
                _configurations.Clear();
                // The state machine itself is reset on the next sample, not here.
                _resetCollection = true;
            }
        }

        // public method
        public void AddADMADataSample(ADMADataSample sample)
        {
            // for asynchronously added samples, it must be locked
            lock (_lockAddADMADataSample)
            {
                ProgressStateMachine(sample);
            }
        }

        // protected method
        protected void ProgressStateMachine(ADMADataSample sample)
        {
            // detects if the config has changed
            bool configChanged = false;
            // A sample without the flag counts as unchanged, which also clears the previous flag.
            if (sample.Contains(ADMAnet.Status.Status_Config_Changed))
                configChanged = ((ChannelBool)sample.GetChannel(ADMAnet.Status.Status_Config_Changed)).ValueBool;
            // Only the rising edge counts; while the flag stays set, the collection is not
            // restarted again.
            if (configChanged && !_previousConfigChanged)
                MessageLogger.Log(string.Empty, $"[{sample.GetChannel(ADMAnet.INS_Time_UTC.INS_Time_msec).Value}] ADMA configuration changed.", MessageType.Notification);

            // if the config changed then reset everything
            if ((configChanged && !_previousConfigChanged) || _resetCollection)
            {
                // if we are halfway through a collection and the config changed, then notify the collection stopped
                if (_state == ConfigExtractionStates.COLLECTING)
                    OnConfigIncomplete();

                _state = ConfigExtractionStates.INIT_COLLECTING;
                _resetCollection = false;
            }

            _previousConfigChanged = configChanged;

            switch (_state)
            {
                // initial state INIT - set everything up, start collecting
                case ConfigExtractionStates.INIT_COLLECTING:
                    {
                        // make sure we can initialize and only move on to reading if we can
                        if (!InitEnvironment(sample))
                            break;

                        // read initial timestamp to be used for this collection of settings
                        if (sample.Contains(ADMAnet.INS_Time_UTC.INS_Time_msec))
                            _currentTimeMS = sample.GetChannel(ADMAnet.INS_Time_UTC.INS_Time_msec).Value;

                        // The sample that initialises adds no slice; collecting starts with the
                        // next sample.
                        _state = ConfigExtractionStates.COLLECTING;
                        break;
                    }
                // collection state COLLECTING - read the data & check if we have it all
                case ConfigExtractionStates.COLLECTING:
                    {
                        CollectData(sample);

                        // check if the progress is complete
                        if (CheckProgress())
                        {
                            // something has gone wrong
                            if (_configData == null)
                            {
                                _state = ConfigExtractionStates.INIT_COLLECTING;
                                MessageLogger.Log(string.Empty, "ADMA configuration extraction failure. Resetting the state machine.", MessageType.Error);
                            }
                            else
                            {
                                // everything is ok, store the new configuration
                                var newConfig = new ExtractedADMAConfiguration(Encoding.UTF8.GetString(_configData, 0, _configData.Length), _currentTimeMS);
                                // The timestamp is the one read when this collection started.
                                _configurations.Add(newConfig);
                                OnConfigExtracted(newConfig);

                                // Stays in STAND_BY until the flag rises again or
                                // ResetCollectingConfigs is called.
                                _state = ConfigExtractionStates.STAND_BY;
                                MessageLogger.Log(string.Empty, $"[{sample.GetChannel(ADMAnet.INS_Time_UTC.INS_Time_msec).Value}] ADMA configuration extracted.", MessageType.Notification);
                            }
                        }

                        break;
                    }
                case ConfigExtractionStates.STAND_BY:
                    // no action required
                    break;
            }
        }

        /// <summary>
        /// Returns false for any header version other than 1.0.1.0. The state then stays in
        /// INIT_COLLECTING and the next sample tries again.
        /// </summary>
        private bool InitEnvironment(ADMADataSample admaSample)
        {
            // WE ONLY SUPPORT A SINGLE HEADER VERSION
            if (!admaSample.ADMAHeader.HeaderVersionUsed.Equals(new Version("1.0.1.0")))
                return false;

            Progress = 0.0M;

            uint configSize = admaSample.ADMAHeader.ConfigSize;
            // A ConfigSize of 0 makes the next CheckProgress report completion at once with an
            // empty configuration.
            _configData = new byte[configSize];
            _configDataValid = new bool[configSize];
            for (int i = 0; i < configSize; i++)
                _configDataValid[i] = false;

            return true;
        }

        private void CollectData(ADMADataSample admaSample)
        {
            // we should never invoke this if we do not have initialized the variables, so if this is invoked, something has gone very wrong
            if (_configData == null || _configDataValid == null)
            {
                _state = ConfigExtractionStates.INIT_COLLECTING;
                MessageLogger.Log(string.Empty, "ADMA configuration extraction enviroment failure. Resetting the state machine.", MessageType.Error);
                return;
            }

            // Bytes past ConfigSize are dropped and repeated slices overwrite earlier ones. With
            // ConfigSize 100, ByteOffset 96 and 8 slice bytes, only bytes 96 to 99 are stored.
            for (int i = 0; i < admaSample.ADMAHeader.SliceSizeInByte; i++)
            {
                if (admaSample.ADMAHeader.ByteOffset + i < _configData.Length)
                {
                    _configData[admaSample.ADMAHeader.ByteOffset + i] = admaSample.ADMAHeader.SliceData[i];
                    _configDataValid[admaSample.ADMAHeader.ByteOffset + i] = true;
                }
            }
        }

        private bool CheckProgress()
        {
            // something is wrong with our state machine
            if (_configDataValid == null)
            {
                _state = ConfigExtractionStates.INIT_COLLECTING;
                MessageLogger.Log(string.Empty, "ADMA configuration extraction enviroment failure. Resetting the state machine.", MessageType.Error);
                return false;
            }

            uint valid = 0;
            foreach (var dataValid in _configDataValid)
            {
                if (dataValid == true)
                    valid++;
            }

            if (valid == _configDataValid.Count())
            {
                Progress = 100.0M;
                return true;
            }
            else
            {
                // 25 of 200 bytes seen gives 12.5.
                Progress = (decimal)valid / (decimal)_configDataValid.Length * 100.0M;
                return false;
            }
        }

        public decimal Progress { get; private set; } = 0.0M;

        protected void OnConfigExtracted(ExtractedADMAConfiguration admaConfiguration)
        {
            // Handlers run on the caller's thread while the sample lock is held.
            ConfigExtracted.Invoke(this, new ConfigExtractedEventArgs(admaConfiguration));
        }

        protected void OnConfigIncomplete()
        {
            ConfigIncomplete.Invoke(this, EventArgs.Empty);
        }
    }
}
