/*
 * Turns the ADMA add-on-braking data stream into braking flags, braking events and a list of
 * braking results. The constructor registers DataProcessing as the data-link callback. Each
 * accepted sample runs ProcessBrakingState and then ProcessExternalSignals under
 * _lockDataProcessing, the same lock that guards the result list for GetBrakingResults and for
 * resets. Edges are detected by comparing with the previous sample's state and threshold flags,
 * and each edge raises BrakingEventOccureed on a thread-pool task. Results are cleared when a
 * recording starts, or on request while not recording. Dispose detaches both the recorder event
 * and the data-link callback.
 */
namespace LoggerEngine.DAQCore.Devices.ADMA
{
    using SelreBex.DataInterpretation;
    using SelreBex.DataInterpretation.ADMA;
    using SelreBex.DataWriter;
    using SelreBex.Logging;
    using LoggerEngine.DAQCore.DataWriting;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;

    /// <summary>
    /// Add-on-braking processing für zentrales Bremsmanagement
    /// </summary>
    public class AddOnBrakingDataProcessing : IDisposable
    {
        #region Eventhandler
        /// <summary>
        /// Raised from a thread-pool task, not from the sample thread; exceptions thrown by
        /// handlers are caught and logged there.
        /// </summary>
        public event EventHandler<BrakingEventArgs> BrakingEventOccureed;
        /// <summary>
        /// These two are forwarded synchronously from a BrakingResult's own change events, with
        /// that event's sender passed through unchanged.
        /// </summary>
        public event EventHandler BrakingResultChanged;
        public event EventHandler BrakingNoteChanged;
        #endregion Eventhandler

        #region Properties, Indexers
        /// <summary>
        /// Set when the state falls from Armed back to Idle or PreArmed, and kept until a state
        /// other than those two arrives.
        /// </summary>
        public bool ArmedAbort { get; private set; }
        public bool Armed { get; private set; }
        /// <summary>
        /// True while the abort-reason channel of the latest sample is nonzero.
        /// </summary>
        public bool BrakingAbort { get; private set; }
        public bool BrakePadelSignal { get; private set; }
        public bool CounterResetSignal { get; private set; }
        #endregion Properties, Indexers

        #region Fields, Constants
        private const uint ChannelCounterResetSignal = 4007;
        private const uint ChannelBrakePedalSignal = 4008;
        private const uint ChannelVelocityThreshold1 = 4018;
        private const uint ChannelVelocityThreshold2 = 4019;
        private const uint ChannelBrakingState = 4033;
        private const uint ChannelBrakingAbort = 4034;
        private const uint ChannelBrakingCounter = 4035;

        /// <summary>
        /// Guards _brakingResults and all per-sample processing; sample callbacks,
        /// GetBrakingResults and resets all take it.
        /// </summary>
        private readonly object _lockDataProcessing;
        private readonly DAQOperations _daqOps;
        private readonly List<BrakingResult> _brakingResults;
        /// <summary>
        /// State of the previously processed sample, used for edge detection; it starts at the
        /// enum's zero value.
        /// </summary>
        private BrakingState _previousBrakingState;
        /// <summary>
        /// Threshold flags from the last sample, so the velocity events fire only when a flag
        /// changes from false to true.
        /// </summary>
        private bool _vel1Threshold;
        private bool _vel2Threshold;
        private IDisposable _linkDisposableAddOnBraking;
        private readonly AdmaDevice _adma;
        /// <summary>
        /// When true, the braking state and braking counter come from the scripted run below
        /// instead of the device channels.
        /// </summary>
        private readonly bool _simulateBraking = false;

        /// <summary>
        /// Simulated braking counter, incremented each time the scripted run wraps around.
        /// </summary>
        private int _debugBrakingCounter;
        private int _debugCountStep = 0;
        /// <summary>
        /// Step limits that pair by index with _debugBrakingRun: steps up to 279 give Idle, 280 to
        /// 289 PreArmed, 290 to 299 Armed, 300 to 310 Braking, and 311 to 320 ResultsCalculated.
        /// </summary>
        private readonly List<int> _debugRunCount = new List<int>() { 279, 289, 299, 310, 320, };
        private readonly List<BrakingState> _debugBrakingRun = new List<BrakingState>() { BrakingState.Idle, BrakingState.PreArmed, BrakingState.Armed, BrakingState.Braking, BrakingState.ResultsCalculated };
        #endregion Fields, Constants

        #region ctor
        public AddOnBrakingDataProcessing(MainOperations mainOperations, AdmaDevice adma)
        {
            // Locks
            _lockDataProcessing = new object();
            _brakingResults = new List<BrakingResult>();

            //Init events
            BrakingEventOccureed += (s, e) => { return; };
            // Each event gets an empty handler, so the On... methods can invoke it without a null
            // check.
            BrakingResultChanged += (s, e) => { return; };
            BrakingNoteChanged += (s, e) => { return; };

            // Init main operation
            _daqOps = mainOperations.DAQOperations;
            // Results are cleared when a recording starts; this subscription is removed again in
            // Dispose.
            _daqOps.RecorderOperations.InternalRecordCommandOccured += RecOperations_RecordCommandOccured;

            // Per device init calls
            _adma = adma;

            // The returned registration is kept so that Dispose can end the callback; from here
            // on, DataProcessing runs for samples delivered by the link.
            _linkDisposableAddOnBraking = _adma.GetDataLink(ADMADataLinkID.AddOnBraking)
                .RegisterDataSampleCallback((DataSample s) => { DataProcessing(s); });
        }
        #endregion ctor

        #region Public
        /// <summary>
        /// Copies the list under the lock. The copy holds the same BrakingResult objects, so
        /// callers can iterate it while samples keep arriving.
        /// </summary>
        public List<BrakingResult> GetBrakingResults()
        {
            List<BrakingResult> results = null;
            lock (_lockDataProcessing)
            {
                results = _brakingResults.ToList();
            }
            return results;
        }

        /// <summary>
        /// Does nothing while a recording runs, so the results of that recording are kept.
        /// </summary>
        public void ResetBrakingResults()
        {
            //Called by external sources.
            if (!_daqOps.RecorderOperations.Recording)
            {
                PrivateResetBrakingResults();
            }
        }
        #endregion Public

        #region Private
        /// <summary>
        /// Unsubscribes from every result before clearing, so discarded results no longer raise
        /// this object's change events.
        /// </summary>
        private void PrivateResetBrakingResults()
        {
            lock (_lockDataProcessing)
            {
                foreach (BrakingResult result in _brakingResults)
                {
                    result.BrakingNoteChanged -= Result_BrakingNoteChanged;
                    result.BrakingResultChanged -= Result_BrakingResultChanged;
                }
                _brakingResults.Clear();
            }
        }

        /// <summary>
        /// Skips every sample while data output is disabled in the device's settings in use. Only
        /// samples whose exact runtime type is ADMADataSample and whose format is AddOnBraking are
        /// processed.
        /// </summary>
        private void DataProcessing(DataSample sample)
        {
            if (!_adma.SettingsInUse.AddOnBrakingDataSettings.DataOutputEnabled)
            {
                return;
            }

#pragma warning disable CS0162 //Code kann hier erreichbar sein je nach konfiguration

            lock (_lockDataProcessing)
            {
                if (sample.GetType() == typeof(ADMADataSample))
                {
                    ADMADataSample admaSample = sample as ADMADataSample;
                    if (admaSample.FormatID != SelreBex.FormatID.AddOnBraking)
                    {
                        return;
                    }

                    // State processing runs first, so the counter-reset check in
                    // ProcessExternalSignals sees any result added from this same sample.
                    ProcessBrakingState(admaSample);
                    ProcessExternalSignals(admaSample);
                }
            }

#pragma warning restore CS0162
        }

        /// <summary>
        /// Derives flags and events by comparing the current state with the previous sample's.
        /// Example: for the states Armed, Idle, PreArmed, Braking, the first sample raises Armed
        /// and the second raises ArmedAbort. ArmedAbort stays true through PreArmed and turns false
        /// at Braking.
        /// </summary>
        private void ProcessBrakingState(ADMADataSample admaSample)
        {
            BrakingState brakingState = GetBrakingState(admaSample);

            if (brakingState == BrakingState.Armed && _previousBrakingState != BrakingState.Armed)
            {
                //Armed
                OnBrakingEventOccured(Devices.ADMA.BrakeEvent.Armed);
            }
            Armed = brakingState == BrakingState.Armed;
            if ((brakingState == BrakingState.Idle || brakingState == BrakingState.PreArmed) && _previousBrakingState == BrakingState.Armed)
            {
                //ArmedAbort
                OnBrakingEventOccured(Devices.ADMA.BrakeEvent.ArmedAbort);
                ArmedAbort = true;
            }
            else
            {
                //Reset armded abort later
                if (ArmedAbort)
                {
                    if (brakingState != BrakingState.Idle && brakingState != BrakingState.PreArmed)
                    {
                        ArmedAbort = false;
                    }
                }
            }

            // These states can appear on consecutive samples, so the counter check below stops the
            // same braking from being added twice.
            if (brakingState == BrakingState.ResultsCalculated || brakingState == BrakingState.MeasurementStoppedByBrakePedal)
            {
                uint brakingCounter = (uint)admaSample.GetChannel(ChannelBrakingCounter).Value;
                if (_simulateBraking)
                {
                    brakingCounter = (uint)_debugBrakingCounter;
                }
                // A result is added only when the list is empty or the counter exceeds the last
                // stored counter. Example: if the last result is 5, an incoming 5 is ignored and 6
                // is added. After the device counter resets to 1, nothing is added until it passes
                // 5 again or the list is cleared.
                if (_brakingResults.Count == 0 || brakingCounter > _brakingResults[^1].BrakingCounter)
                {
                    // New result
                    lock (_lockDataProcessing)
                    {
                        BrakingResult result = new BrakingResult(admaSample);
                        if (_simulateBraking)
                        {
                            result.BrakingCounter = (uint)_debugBrakingCounter;
                        }
                        // The result's change events are relayed to this object's events until
                        // PrivateResetBrakingResults removes the result.
                        result.BrakingResultChanged += Result_BrakingResultChanged;
                        result.BrakingNoteChanged += Result_BrakingNoteChanged;
                        _brakingResults.Add(result);

                        // Notify event
                        if (result.BrakingQuality == BrakingQuality.AutoGood)
                        {
                            OnBrakingEventOccured(Devices.ADMA.BrakeEvent.BrakingSuccess);
                        }
                        else if (result.BrakingQuality == BrakingQuality.AutoBad)
                        {
                            OnBrakingEventOccured(Devices.ADMA.BrakeEvent.BrakingFailed);
                        }

                        MessageLogger.Log($"{_adma.ID}", $"[{_adma.GetDeviceID()}] Braking occured No.: {brakingCounter}", MessageType.Notification);
                    }
                }
            }

            // Any nonzero abort reason counts as an abort; the specific value is not kept.
            int abortReason = (int)admaSample.GetChannel(ChannelBrakingAbort).Value;
            if (abortReason != 0)
            {
                BrakingAbort = true;
            }
            else
            {
                BrakingAbort = false;
            }

            //Velocity treshold detection. Sound event fire once after crossing the threshold
            if (!_vel1Threshold && (admaSample.GetChannel(ChannelVelocityThreshold1) as ChannelBool).ValueBool)
            {
                OnBrakingEventOccured(Devices.ADMA.BrakeEvent.VelThreshold1);
            }
            if (!_vel2Threshold && (admaSample.GetChannel(ChannelVelocityThreshold2) as ChannelBool).ValueBool)
            {
                OnBrakingEventOccured(Devices.ADMA.BrakeEvent.VelThreshold2);
            }
            _vel1Threshold = (admaSample.GetChannel(ChannelVelocityThreshold1) as ChannelBool).ValueBool;
            _vel2Threshold = (admaSample.GetChannel(ChannelVelocityThreshold2) as ChannelBool).ValueBool;
            // Stored last, so every comparison above uses the previous sample's state.
            _previousBrakingState = brakingState;
        }

        /// <summary>
        /// Updates the pedal and counter-reset flags. A counter-reset signal during a recording
        /// that already has results restarts the recording at this sample's timestamp, and the
        /// check runs again on each following sample.
        /// </summary>
        private void ProcessExternalSignals(ADMADataSample admaSample)
        {
            BrakePadelSignal = (admaSample.GetChannel(ChannelBrakePedalSignal) as ChannelBool).ValueBool;
            CounterResetSignal = (admaSample.GetChannel(ChannelCounterResetSignal) as ChannelBool).ValueBool;

#pragma warning disable CS0162 //Code kann hier erreichbar sein je nach konfiguration
            if (CounterResetSignal && _brakingResults.Count > 0 && _daqOps.RecorderOperations.Recording)
            {
                MessageLogger.Log($"{_adma.ID}", $"[{_adma.GetDeviceID()}] Automated restart recording. Reason: Braking counter reset", MessageType.Notification);
                _daqOps.RecorderOperations.RestartRecording(admaSample.RawData.TimeStamp);
            }
#pragma warning restore CS0162
        }

        /// <summary>
        /// Reads the state channel directly unless simulating. In simulation, each call advances a
        /// step counter through _debugRunCount. Example: step 321 matches no limit, so the last
        /// state is returned, the simulated counter goes up, and the step wraps to 0, then to 1
        /// after the increment.
        /// </summary>
        private BrakingState GetBrakingState(ADMADataSample admaSample)
        {
            if (!_simulateBraking)
            {
                return (BrakingState)(int)admaSample.GetChannel(ChannelBrakingState).Value;
            }

            BrakingState brakingState = BrakingState.Idle;
            for (int i = 0; i < _debugRunCount.Count; i++)
            {
                if (_debugRunCount[i] >= _debugCountStep)
                {
                    brakingState = _debugBrakingRun[i];
                    break;
                }
                else if (i == _debugRunCount.Count - 1)
                {
                    brakingState = _debugBrakingRun[i];
                    _debugBrakingCounter = _debugBrakingCounter + 1;
                    _debugCountStep = 0;
                }
            }
            _debugCountStep++;

            return brakingState;
        }

        /// <summary>
        /// Only StartRecording clears the results; other recorder commands leave them in place.
        /// </summary>
        private void RecOperations_RecordCommandOccured(object sender, RecordCommandEventArgs e)
        {
            if (e.Command == RecordingCommand.StartRecording)
            {
                //Only when a recording is start and add-on-braking restart is requested
                PrivateResetBrakingResults();
            }
        }

        private void Result_BrakingNoteChanged(object sender, EventArgs e)
        {
            OnNoteChanged(sender);
        }

        private void Result_BrakingResultChanged(object sender, EventArgs e)
        {
            OnBrakingResultChanged(sender);
        }

        /// <summary>
        /// Handlers run on a thread-pool task, so they do not hold up sample processing inside the
        /// lock. Events raised in quick succession may reach handlers in any order.
        /// </summary>
        protected void OnBrakingEventOccured(BrakeEvent brakeEvent, BrakingResult result = null)
        {
            _ = Task.Run(() =>
            {
                try
                {
                    BrakingEventOccureed(this, new BrakingEventArgs(brakeEvent, result));
                }
                catch (Exception ex)
                {
                    MessageLogger.Log(string.Empty, $"BrakingEvent Exception occured. Exception: {ex.Message}\r\nStackTrace: {ex.StackTrace}", MessageType.Error);
                }
            });
        }

        /// <summary>
        /// Raised synchronously on the caller's thread.
        /// </summary>
        protected void OnBrakingResultChanged(object sender)
        {
            BrakingResultChanged(sender, EventArgs.Empty);
        }

        protected void OnNoteChanged(object sender)
        {
            BrakingNoteChanged(sender, EventArgs.Empty);
        }

        #region TD Dispose
        #region Non-CS code

        #region Background process
        #endregion Background process

        #region Testfunctions
        /// <summary>
        /// Pushes a sample through the same path as the data-link callback.
        /// </summary>
        private void bw(DataSample s) { DataProcessing(s); }
        #endregion Testfunctions

        #endregion Non-CS code

        #region IDisposable Support
        private bool disposedValue = false; // dient zur Erkennung redundanter Aufrufe.

        /// <summary>
        /// Detaches from the recorder and disposes the data-link registration; calls after the
        /// first do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    #region Events
                    _daqOps.RecorderOperations.InternalRecordCommandOccured -= RecOperations_RecordCommandOccured;
                    _linkDisposableAddOnBraking?.Dispose();
                    _linkDisposableAddOnBraking = null;
                    #endregion Events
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
        #endregion Private
    }
}
