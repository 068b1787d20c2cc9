/*
 * Plays a short sound for each braking event, using either a user WAV file or a tone sequence
 * synthesized into an in-memory WAV. InitSounds rebuilds one SoundPlayer and stream per event
 * whenever sound is toggled, a SoundSetting changes or settings are loaded. Play only stores the
 * chosen player in _currentSound and signals _playSoundEvent. A background task started in the
 * constructor plays that sound synchronously and then clears the request, so requests that arrive
 * meanwhile are dropped rather than queued. On Android all loading and playback is skipped.
 */
namespace LoggerEngine.DAQCore.Devices.ADMA
{
    using SelreBex.DeviceSettingsIO.ADMA;
    using SelreBex.Logging;
    using SelreBex.SoftwareConfiguration;
    using SelreBex.SoftwareConfiguration.Attributes;
    using SelreBex.SoftwareConfiguration.Items;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Media;
    using System.Threading;
    using System.Threading.Tasks;

    public class AddOnBrakingSoundModule : AddOnBrakingSoundModuleBase, IDisposable
    {
        #region Properties, Indexers
        /// <summary>
        /// Changing the value rebuilds all sounds, both when enabling and when disabling; setting
        /// the same value does nothing.
        /// </summary>
        [GenericProperty("Sound enabled", GenericDataType.BOOL)]
        public override bool SoundEnabled
        {
            get => _soundEnabled;
            set
            {
                if (value != _soundEnabled)
                {
                    _soundEnabled = value;
                    InitSounds();
                }
            }
        }

        [ObjectProperty("Armed sound")]
        public override SoundSetting ArmedSound { get; protected set; } = new SoundSetting();

        [ObjectProperty("Armed abort sound")]
        public override SoundSetting ArmedAbortSound { get; protected set; } = new SoundSetting();

        [ObjectProperty("Braking success sound")]
        public override SoundSetting BrakingSuccessSound { get; protected set; } = new SoundSetting();

        [ObjectProperty("Braking failed sound")]
        public override SoundSetting BrakingFailedSound { get; protected set; } = new SoundSetting();

        [ObjectProperty("Velocity threshold 1")]
        public override SoundSetting VelThreshold1Sound { get; protected set; } = new SoundSetting();

        [ObjectProperty("Velocity threshold 2")]
        public override SoundSetting VelThreshold2Sound { get; protected set; } = new SoundSetting();
        #endregion Properties, Indexers

        #region Fields, Constants
        private readonly MainOperations _mainOps;
        /// <summary>
        /// Starts true, so sounds play before any configuration is loaded.
        /// </summary>
        private bool _soundEnabled = true;
        /// <summary>
        /// Per-event lookups keyed by BrakeEvent. InitSounds and DeinitSounds index _player and
        /// _memStream for every BrakeEvent value except None, so each such value needs an entry.
        /// </summary>
        private readonly Dictionary<BrakeEvent, SoundSetting> _settings = new Dictionary<BrakeEvent, SoundSetting>();
        private readonly Dictionary<BrakeEvent, SoundPlayer> _player = new Dictionary<BrakeEvent, SoundPlayer>();
        private readonly Dictionary<BrakeEvent, MemoryStream> _memStream = new Dictionary<BrakeEvent, MemoryStream>();
        private readonly Dictionary<BrakeEvent, string> _soundNames = new Dictionary<BrakeEvent, string>();
        /// <summary>
        /// Static, so one lock is shared by all instances; it guards _currentSound and the
        /// resetting of _playSoundEvent.
        /// </summary>
        private static readonly object _lockRequestPlaySound = new object();
        /// <summary>
        /// Player of the pending or playing sound; while it is non-null, new Play calls are
        /// ignored.
        /// </summary>
        private SoundPlayer _currentSound;
        /// <summary>
        /// Manual-reset, so it stays signaled until the worker resets it after playback.
        /// </summary>
        private readonly ManualResetEvent _playSoundEvent = new ManualResetEvent(false);
        #endregion Fields, Constants

        #region ctor, dtor
        public AddOnBrakingSoundModule(MainOperations mainOperations)
        {
            _mainOps = mainOperations;

            // Default sounds
            ArmedSound.SetDefaultSound(new List<Tones>() { Tones.C5, Tones.None }, new List<int>() { 100, 001 });
            // Tones and durations in milliseconds pair by index. Example: 100 ms at 44100 samples
            // per second gives 4410 samples, and 1 ms gives 44.
            ArmedAbortSound.SetDefaultSound(new List<Tones>() { Tones.C5, Tones.None, Tones.H4, Tones.None, Tones.F4 }, new List<int>() { 100, 010, 100, 010, 100 });
            BrakingSuccessSound.SetDefaultSound(new List<Tones>() { Tones.F4, Tones.C5, Tones.None, Tones.C5 }, new List<int>() { 300, 300, 050, 300 });
            BrakingFailedSound.SetDefaultSound(new List<Tones>() { Tones.C5, Tones.F4, Tones.None, Tones.F4 }, new List<int>() { 300, 300, 050, 300 });
            VelThreshold1Sound.SetDefaultSound(new List<Tones>() { Tones.C5, Tones.None, Tones.C5, Tones.None, Tones.C5, Tones.None }, new List<int>() { 100, 010, 100, 010, 100, 001 });
            VelThreshold2Sound.SetDefaultSound(new List<Tones>() { Tones.F4, Tones.None, Tones.F4, Tones.None, Tones.F4, Tones.None }, new List<int>() { 100, 010, 100, 010, 100, 001 });

            // Filled before the loop below, which attaches change handlers and adds the null
            // stream and player slots that InitSounds then replaces.
            _settings.Add(Devices.ADMA.BrakeEvent.Armed, ArmedSound);
            _settings.Add(Devices.ADMA.BrakeEvent.ArmedAbort, ArmedAbortSound);
            _settings.Add(Devices.ADMA.BrakeEvent.BrakingSuccess, BrakingSuccessSound);
            _settings.Add(Devices.ADMA.BrakeEvent.BrakingFailed, BrakingFailedSound);
            _settings.Add(Devices.ADMA.BrakeEvent.VelThreshold1, VelThreshold1Sound);
            _settings.Add(Devices.ADMA.BrakeEvent.VelThreshold2, VelThreshold2Sound);

            _soundNames.Add(BrakeEvent.Armed, "armed");
            _soundNames.Add(BrakeEvent.ArmedAbort, "armed abort");
            _soundNames.Add(BrakeEvent.BrakingSuccess, "braking success");
            _soundNames.Add(BrakeEvent.BrakingFailed, "braking failed");
            _soundNames.Add(BrakeEvent.VelThreshold1, "velocity threshold 1");
            _soundNames.Add(BrakeEvent.VelThreshold2, "velocity threshold 2");
            foreach (var item in _settings.Keys)
            {
                // Any change to one sound setting rebuilds the sounds of every event.
                _settings[item].SoundSettingChanged += (s, e) => { InitSounds(); };
                _memStream.Add(item, null);
                _player.Add(item, null);
            }

            // The worker starts before the first InitSounds; it only acts on _currentSound, which
            // stays null until Play runs.
            _playSoundEventTask = Task.Run(() => { PlaySoundBackgroundWorker(_cancellationPlaySoundEventTask.Token); });

            // Initial
            InitSounds();
        }

        /// <summary>
        /// BrakingEventOccureed handlers call this from thread-pool tasks, so calls can overlap;
        /// the lock below admits at most one pending request. forcePlay overrides both the global
        /// switch and the per-event Enabled flag.
        /// </summary>
        public override void Play(BrakeEvent brakeEvent, bool forcePlay = false)
        {
            if (_mainOps.Enviroment.OperatingSystem == SelreBex.OSType.Android) return;
            if ((!SoundEnabled && !forcePlay) || brakeEvent == BrakeEvent.None) return;

            if (!_player.ContainsKey(brakeEvent))
            {
                MessageLogger.Log(string.Empty, $"Sound event unknown", MessageType.Error);
                return;
            }

            lock (_lockRequestPlaySound)
            {
                if (_currentSound != null)
                {
                    return;//Event ignored if there is already a play task running
                }

                // If the event's sound is disabled, _currentSound stays null but the worker is
                // still woken; it finds nothing to play and only resets the event.
                if (_settings[brakeEvent].Enabled | forcePlay)
                {
                    MessageLogger.Log(string.Empty, $"Play {_soundNames[brakeEvent]} sound", MessageType.Notification);
                    _currentSound = _player[brakeEvent];
                }
                _playSoundEvent.Set();
            }
        }

        /// <summary>
        /// Disposes the old players and streams, then gives each non-None event a new player with
        /// either the loaded file or a synthesized tone stream. A file that is missing, has no .wav
        /// extension or cannot be read falls back to the synthesized default, with a warning.
        /// </summary>
        private void InitSounds()
        {
            if (_mainOps.Enviroment.OperatingSystem == SelreBex.OSType.Android) return;

            // Init process
            DeinitSounds();
            foreach (BrakeEvent brakeEvent in Enum.GetValues(typeof(BrakeEvent)))
            {
                if (brakeEvent != BrakeEvent.None)
                {
                    _player[brakeEvent] = new SoundPlayer();
                }
            }
            // Volume in percent; 100 maps to (100/100)*65535 = 65535, which is passed to
            // CreateSound.
            double soundVol = 100;

            foreach (BrakeEvent brakeEvent in Enum.GetValues(typeof(BrakeEvent)))
            {
                if (brakeEvent != BrakeEvent.None)
                {
                    bool defaultSound = false;
                    MemoryStream memStrm = new MemoryStream();

                    // Load
                    if (!_settings[brakeEvent].DefaultSound)
                    {
                        if (!LoadSoundFile(_settings[brakeEvent].Path, ref memStrm))
                        {
                            MessageLogger.Log(string.Empty, $"{_soundNames[brakeEvent]} Sound File not_loaded", MessageType.Warning);
                            defaultSound = true;
                        }
                    }
                    else
                    {
                        defaultSound = true;
                    }

                    // Init
                    if (defaultSound)
                    {
                        // ref lets CreateSound replace memStrm; if the tone and duration counts
                        // differ, it returns early and the empty stream created above is kept.
                        CreateSound(ref memStrm, _settings[brakeEvent].Tones.ToArray(), _settings[brakeEvent].Durations.ToArray(), (ushort)((soundVol / 100d) * 65535d));
                    }
                    _memStream[brakeEvent] = memStrm;
                    // The stream is also kept in _memStream, so DeinitSounds can close it together
                    // with its player.
                    _player[brakeEvent].Stream = memStrm;
                }
            }
        }

        /// <summary>
        /// Closes and disposes the stream and player of every non-None event and clears the slots;
        /// null slots are skipped.
        /// </summary>
        private void DeinitSounds()
        {
            if (_mainOps.Enviroment.OperatingSystem == SelreBex.OSType.Android) return;

            foreach (BrakeEvent brakeEvent in Enum.GetValues(typeof(BrakeEvent)))
            {
                if (brakeEvent != BrakeEvent.None)
                {
                    _memStream[brakeEvent]?.Close();
                    _memStream[brakeEvent]?.Dispose();
                    _memStream[brakeEvent] = null;

                    _player[brakeEvent]?.Dispose();
                    _player[brakeEvent] = null;
                }
            }
        }

        /// <summary>
        /// Writes a mono 16-bit PCM WAV at 44100 samples per second into a new stream: the header
        /// first, then each tone's sine samples back to back. frameSize is 1*((16+7)/8) = 2 bytes,
        /// so bytesPerSecond is 88200; the stream is left positioned at its end.
        /// </summary>
        private static void CreateSound(ref MemoryStream mStrm, Tones[] frequencies, int[] msDuration, ushort volume)
        {
            if (frequencies.Length != msDuration.Length)
            {
                return;
            }

            mStrm = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(mStrm);

            const int formatChunkSize = 16;
            const int headerSize = 8;
            const short formatType = 1;
            const short tracks = 1;
            const int samplesPerSecond = 44100;
            const short bitsPerSample = 16;
            short frameSize = (short)(tracks * ((bitsPerSample + 7) / 8));
            int bytesPerSecond = samplesPerSecond * frameSize;
            const int riffChunkSize = 4;
            int dataChunkSize = 0;
            int[] amountSamples = new int[frequencies.Length];

            for (int i = 0; i < frequencies.Length; i++)
            {
                amountSamples[i] = (int)((decimal)samplesPerSecond * msDuration[i] / 1000);
                dataChunkSize += amountSamples[i] * frameSize;
            }

            // The RIFF size covers everything after the first eight bytes: 4 + 8 + 16 + 8 + data,
            // that is 36 plus the data size. Example: tones of 100 and 1 ms give 4410 + 44
            // samples, 8908 data bytes and a size of 8944.
            int fileSize = riffChunkSize + headerSize + formatChunkSize + headerSize + dataChunkSize;

            // The header fields follow the standard RIFF/WAVE layout, so their order and widths
            // (int or short overload of Write) must not change.
            writer.Write(0x46464952);
            writer.Write(fileSize);
            writer.Write(0x45564157);
            writer.Write(0x20746D66);
            writer.Write(formatChunkSize);
            writer.Write(formatType);
            writer.Write(tracks);
            writer.Write(samplesPerSecond);
            writer.Write(bytesPerSecond);
            writer.Write(frameSize);
            writer.Write(bitsPerSample);
            writer.Write(0x61746164);
            writer.Write(dataChunkSize);

            for (int i = 0; i < frequencies.Length; i++)
            {
                // theta is the phase step per sample in radians; the phase restarts at zero for
                // each tone.
                double theta = (int)frequencies[i] * 2 * Math.PI / samplesPerSecond;
                // The amplitude is a quarter of volume: 65535 >> 2 = 16383, which is within the
                // 16-bit sample range.
                double amp = volume >> 2;
                for (int j = 0; j < amountSamples[i]; ++j)
                {
                    short s = (short)(amp * Math.Sin(theta * j));
                    writer.Write(s);
                }
            }
        }

        /// <summary>
        /// Replaces memoryStream with the whole file read into memory, but only for an existing
        /// path with a .wav extension in any case. Read errors return false and leave the passed
        /// stream unchanged.
        /// </summary>
        private static bool LoadSoundFile(string path, ref MemoryStream memoryStream)
        {
            if (System.IO.File.Exists(path) && Path.GetExtension(path).Equals(".wav", StringComparison.OrdinalIgnoreCase))
            {
                try
                {
                    memoryStream = new MemoryStream(System.IO.File.ReadAllBytes(path));
                }
                catch
                {
                    return false;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Waits for cancellation or a play request, plays the requested sound to its end, then
        /// clears the request, so Play accepts the next one only after playback has finished.
        /// </summary>
        private void PlaySoundBackgroundWorker(CancellationToken token)
        {
            while (!token.IsCancellationRequested)
            {
                WaitHandle.WaitAny(new[] { token.WaitHandle, _playSoundEvent });
                if (!token.IsCancellationRequested)
                {
                    if (_currentSound != null)
                    {
                        if (_mainOps.Enviroment.OperatingSystem != SelreBex.OSType.Android)
                        {
                            PlaySoundPlayer(_currentSound);
                        }
                    }
                    lock (_lockRequestPlaySound)
                    {
                        _currentSound = null;
                        // Cleared and reset under the same lock as Play's check, so a new request
                        // cannot be set between the two steps and then wiped out by the reset.
                        _playSoundEvent.Reset();
                    }
                }
            }
        }

        /// <summary>
        /// Rewinds so every play starts at the beginning of the stream, since CreateSound leaves a
        /// synthesized stream at its end; PlaySync blocks the worker until the sound finishes.
        /// </summary>
        private static void PlaySoundPlayer(SoundPlayer player)
        {
            if (player == null || player.Stream == null) return;
            player.Stream.Seek(0, SeekOrigin.Begin);
            try
            {
                player.PlaySync();
            }
            catch (Exception ex)
            {
                MessageLogger.Log(string.Empty, $"Play sound failed.\r\n{ex.Message}\r\n{ex.StackTrace}", MessageType.Error);
            }
        }
        #endregion ctor, dtor

        #region Public
        #region Interface operations
        public override void SetObjectProperties(ObjectProperty parentProperty, Version version)
        {
            // Sound
            try
            {
                SoundEnabled = PropertyHelper.GetPropertyValueBool(parentProperty, AttributHelper.GetPropertyName(this, nameof(SoundEnabled)));
            }
            catch
            {
                SoundEnabled = false;
            }

            ArmedSound.SetProperties(PropertyHelper.GetObjectProperty(parentProperty, AttributHelper.GetPropertyName(this, nameof(ArmedSound))), version);
            ArmedAbortSound.SetProperties(PropertyHelper.GetObjectProperty(parentProperty, AttributHelper.GetPropertyName(this, nameof(ArmedAbortSound))), version);
            BrakingSuccessSound.SetProperties(PropertyHelper.GetObjectProperty(parentProperty, AttributHelper.GetPropertyName(this, nameof(BrakingSuccessSound))), version);
            BrakingFailedSound.SetProperties(PropertyHelper.GetObjectProperty(parentProperty, AttributHelper.GetPropertyName(this, nameof(BrakingFailedSound))), version);
            VelThreshold1Sound.SetProperties(PropertyHelper.GetObjectProperty(parentProperty, AttributHelper.GetPropertyName(this, nameof(VelThreshold1Sound))), version);
            VelThreshold2Sound.SetProperties(PropertyHelper.GetObjectProperty(parentProperty, AttributHelper.GetPropertyName(this, nameof(VelThreshold2Sound))), version);

            if (version.CompareTo(System.Version.Parse("1.0.2.0")) >= 0)
            {
                AdmaDevice adma = null;
                // In the data-logger application, the device is looked up by the stored ADMA ID.
                // Otherwise the first ADMA device is used, and any exception while fetching it
                // leaves adma null.
                if (_mainOps.Enviroment.Application == SelreBex.ApplicationType.ADMADataLogger)
                {
                    int admaID = PropertyHelper.GetPropertyValueInt(parentProperty, AttributHelper.GetPropertyName(this, nameof(ADMAID)));
                    adma = _mainOps.DAQOperations.DeviceOperations.GetADMADevice(admaID);
                }
                else
                {
                    try
                    {
                        adma = _mainOps.DAQOperations.DeviceOperations.GetADMADevices()[0];
                    }
                    catch { /*ignored*/ }
                }

                if (adma != null)
                {
                    adma.AddOnBrakingSoundEnabled = true;
                }
            }

            // Init
            InitSounds();
        }
        #endregion Interface operations
        #endregion Public

        #region TD Dispose
        #region Background process
        private readonly Task _playSoundEventTask;
        private readonly CancellationTokenSource _cancellationPlaySoundEventTask = new CancellationTokenSource();
        #endregion Background process

        #region IDisposable Support
        private bool disposedValue = false; // dient zur Erkennung redundanter Aufrufe.

        /// <summary>
        /// Cancels the worker and waits for it, which can last until a playing sound ends, before
        /// disposing the event the worker waits on; the sounds are released last.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    _cancellationPlaySoundEventTask.Cancel();
                    _playSoundEventTask.Wait();
                    _cancellationPlaySoundEventTask.Dispose();
                    _playSoundEvent.Dispose();
                    _playSoundEventTask.Dispose();

                    DeinitSounds();
                }

                disposedValue = true;
            }
        }

        // Dieser Code wird hinzugefügt, um das Dispose-Muster richtig zu implementieren.
        public void Dispose()
        {
            // Ändern Sie diesen Code nicht. Fügen Sie Bereinigungscode in Dispose(bool disposing) weiter oben ein.
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion IDisposable Support
        #endregion TD Dispose
    }
}
