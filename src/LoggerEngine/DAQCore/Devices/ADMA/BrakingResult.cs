namespace LoggerEngine.DAQCore.Devices.ADMA
{
    using SelreBex.DataInterpretation.ADMA;

    /// <summary>
    /// Contains the result of a braking measurement sample. The AdmaDevice creates instances of BrakingResult when the braking measurement result sample was recognized.
    /// The class provides access to data extracted from the original sample in user friendly access properties. Remaining besides of managing the custom braking samples channels 
    /// interpretation there are some properties regarding the exclude functionality implemented in the class. 
    /// </summary>
    /// <remarks>The exclude functionality allowes user to set GoodQuality or BadQuality while re-interpreting recorded files. The property affect excluding in post time via 
    /// DAZ result manipulation screen.</remarks>
    public class BrakingResult
    {
        /// <summary>
        /// Gets braking sample holding all braking relevant results and sample informations.
        /// </summary>
        /// <remarks>The sample uses FormatID 268451840</remarks>
        public ADMADataSample ResultBrakingDataSample { get; private set; }

        /// <summary>
        /// Gets or sets a value which replaces the BrakingCounter or set it to zero
        /// </summary>
        /// <remarks>Channel 4035 of the sample with FormatID 268451840.</remarks>
        public decimal BrakingCounter { get; set; }

        /// <summary>
        /// Gets braking distance in m. Value belongs to external trigger brake (SKF) on main brake.
        /// </summary>
        /// <remarks>EngUnitID: Meters. The value can be negative for braking curves descending over the external trigger timestamp. 
        /// Channel 4037 (ExtTriggerMainBrakingDistance).</remarks>
        public decimal ExtTriggerMainBrakingDistance { get; private set; }

        /// <summary>
        /// Gets braking time in ms. Value belongs to external trigger brake (SKF) on main brake.
        /// </summary>
        /// <remarks>EngUnitID: Milliseconds. The value can be negative for braking curves descending over the external trigger timestamp. 
        /// Channel 4038 (ExtTriggerMainBrakingTime).</remarks>
        public decimal ExtTriggerMainBrakingTime { get; private set; }

        /// <summary>
        /// Gets float braking distance in m. Value belongs to windowed brake (ISO) on main brake.
        /// </summary>
        /// <remarks>EngUnitID: Meters. Channel 4039 (WindowedMainBrakingDistance).</remarks>
        public decimal WindowedMainBrakingDistance { get; private set; }

        /// <summary>
        /// Gets braking time in ms. Value belongs to windowed brake (ISO) on main brake.
        /// </summary>
        /// <remarks>EngUnitID: Milliseconds. The value can be negative for braking curves descending over the external trigger timestamp.
        /// Channel 4040 (WindowedMainBrakingTime).</remarks>
        public decimal WindowedMainBrakingTime { get; private set; }

        /// <summary>
        /// Gets braking distance in m. Value belongs to Headway Definition Distance Definition (Marseille) on main brake.
        /// </summary>
        /// <remarks> EngUnitID: Meters. Channel 4041 (MFDDBrakingDistance).</remarks>
        public decimal MFDDBrakingDistance { get; private set; }

        /// <summary>
        /// Gets braking time in ms. Value belongs to Headway Definition Distance Definition (Marseille) on main brake. 
        /// </summary>
        /// <remarks>EngUnitID: Milliseconds. Channel 4042 (MFDDBrakingTime).</remarks>
        public decimal MFDDBrakingTime { get; private set; }

        /// <summary>
        /// Gets the value of the speed profile in % reduction of speed in h. Value belongs to Headway Definition Distance Definition (Marseille) on main brake.
        /// </summary>
        /// <remarks>EngUnitID: %/h. The smaller the value the steeper the speed profile. Channel 4043 (MFDD).</remarks>
        public decimal MFDD { get; private set; }

        /// <summary>
        /// Gets the mean deceleration of the vehicle between ArmingMinSpeed and ExtrenalTriggerMinSpeed. The parameters are configurable in ADMA Central software. 
        /// </summary>
        /// <remarks>EngUnitID: m/s². Channel 4044 (MeanDecelerationWindowed).</remarks>
        public decimal MeanDecelerationWindowed { get; private set; }

        /// <summary>
        /// Gets the average of the velocity of the vehicle during the last ArmingTime_ms (i.e. during the arming process). The parameters are configurable in ADMA Central software. 
        /// </summary>
        /// <remarks>EngUnitID: m/s. Channel 4045 (ArmingVelocityAverage).</remarks>
        public decimal ArmingVelocityAverage { get; private set; }

        /// <summary>
        /// Gets the velocity value at the rising edge of the external trigger signal.
        /// </summary>
        /// <remarks>Channel 4046 (VXHAtExtTriggerStart).</remarks>
        public decimal VXHAtExtTriggerStart { get; private set; }

        /// <summary>
        /// Gets the calculation of normalized breaking distance in meters by [breaking distance in m] * 0.5. Value belongs to external trigger brake (SKF) on main brake.
        /// </summary>
        /// <remarks>EngUnitID: Meters. Channel 4047 (NormalizedBrakingDistance).</remarks>
        public decimal NormalizedBrakingDistance { get; private set; }

        /// <summary>
        /// Gets braking distance error in m. Value belongs to external trigger brake (SKF) on main brake.
        /// </summary>
        /// <remarks>EngUnitID: Meters. 
        /// Channel 4048 (EstimatedBrakingDistanceError).</remarks>
        public decimal EstimatedBrakingDistanceError { get; private set; }

        /// <summary>
        /// Gets the velocity value if measurement stops.
        /// </summary>
        /// <remarks>Channel 4049 (VXHAtMeasurementStop).</remarks>
        public decimal VXHAtMeasurementStop { get; private set; }

        /// <summary>
        /// Gets braking distance in m. Value belongs to external trigger brake (SKF) on intermediate brake.
        /// </summary>
        /// <remarks>EngUnitID: Meters. The value can be negative for braking curves descending over the external trigger timestamp. 
        /// Channel 4050 (ExtTrigIntermBrakingDistance).</remarks>
        public decimal ExtTrigIntermBrakingDistance { get; private set; }

        /// <summary>
        /// Gets braking time in ms. Value belongs to external trigger brake (SKF) on intermediate brake.
        /// </summary>
        /// <remarks>EngUnitID: Milliseconds. The value can be negative for braking curves descending over the external trigger timestamp.
        /// Channel 4051 (ExtTrigIntermBrakingTime).</remarks>
        public decimal ExtTrigIntermBrakingTime { get; private set; }

        /// <summary>
        /// Gets float braking distance in m. Value belongs to windowed brake (ISO) on intermediate brake.
        /// </summary>
        /// <remarks>EngUnitID: Meters. Channel 4052 (WindowedIntermBrakingDistance).</remarks>
        public decimal WindowedIntermBrakingDistance { get; private set; }

        /// <summary>
        /// Gets braking time in ms. Value belongs to windowed brake (ISO) on intermediate brake.
        /// </summary>
        /// <remarks>EngUnitID: Milliseconds. Channel 4053 (WindowedIntermBrakingTime).</remarks>
        public decimal WindowedIntermBrakingTime { get; private set; }

        /// <summary>
        /// Gets the abort reason. Zero means no abort.
        /// </summary>
        /// <remarks>EngUnitID: EnumValue. Channel 4034 (AbortReason).</remarks>
        public AbortReason AbortReason { get; private set; }

        /// <summary>
        /// Gets the result quality of the measurement. 
        /// </summary>
        /// <remarks>Initially derived from channel 4020: AutoGood if set, otherwise AutoBad.</remarks>
        public BrakingQuality BrakingQuality { get; private set; }

        /// <summary>
        /// Gets time stamp within the week (unit: ms).
        /// </summary>
        /// <remarks>Channel 3196 (ADMATimeMs).</remarks>
        public decimal ADMATimeMS { get; private set; }

        /// <summary>
        /// Gets week in GPS time.
        /// </summary>
        /// <remarks>Channel 3197 (ADMAWeek).</remarks>
        public decimal ADMAWeek { get; private set; }

        /// <summary>
        /// Gets a text note which can be used to describe the braking result
        /// </summary>
        public string Note { get; private set; }

        /// <summary>
        /// Occurs when the braking quality property changed.
        /// </summary>
        public event System.EventHandler BrakingResultChanged = delegate { };

        /// <summary>
        /// Occurs when the note changed.
        /// </summary>
        public event System.EventHandler BrakingNoteChanged = delegate { };

        /// <summary>
        /// Initializes a new instance of the <see cref="BrakingResult"/> class which is used to facilitate the results of a braking measurement.
        /// </summary>
        /// <param name="brakingSample">A sample which presents the results of a braking measurement.</param>
        /// <exception cref="System.Exception">Raised if the sample param is null or the FormatID is incorrect.</exception>
        public BrakingResult(SelreBex.DataInterpretation.ADMA.ADMADataSample brakingSample)
        {
            // Both a null sample and any FormatID other than AddOnBraking end in the else branch,
            // so a constructed instance always holds an AddOnBraking sample.
            if (brakingSample != null && brakingSample.FormatID == SelreBex.FormatID.AddOnBraking)
            {
                // The sample is stored first because every read below goes through
                // ResultBrakingDataSample.
                this.ResultBrakingDataSample = brakingSample;
                // Only BrakingCounter has a public setter, so this channel value is just the
                // starting value and callers may later replace it.
                this.BrakingCounter = this.ResultBrakingDataSample.GetChannel(AddOnBraking.Braking_Status.Braking_Counter).Value;
                this.ExtTriggerMainBrakingDistance = this.ResultBrakingDataSample.GetChannel(AddOnBraking.Ext_Trig_Main_Braking.Ext_Trig_Main_Braking_Distance).Value;
                this.ExtTriggerMainBrakingTime = this.ResultBrakingDataSample.GetChannel(AddOnBraking.Ext_Trig_Main_Braking.Ext_Trig_Main_Braking_Time).Value;
                this.WindowedMainBrakingDistance = this.ResultBrakingDataSample.GetChannel(AddOnBraking.Vel_Trig_Main_Window.Windowed_Main_Braking_Distance).Value;
                this.WindowedMainBrakingTime = this.ResultBrakingDataSample.GetChannel(AddOnBraking.Vel_Trig_Main_Window.Windowed_Main_Braking_Time).Value;
                this.MFDDBrakingDistance = this.ResultBrakingDataSample.GetChannel(AddOnBraking.Braking_MFDD.MFDD_Braking_Distance).Value;
                this.MFDDBrakingTime = this.ResultBrakingDataSample.GetChannel(AddOnBraking.Braking_MFDD.MFDD_Braking_Time).Value;
                this.MFDD = this.ResultBrakingDataSample.GetChannel(AddOnBraking.Braking_Misc_1.MFDD).Value;
                this.MeanDecelerationWindowed = this.ResultBrakingDataSample.GetChannel(AddOnBraking.Braking_Misc_1.Mean_Deceleration_Windowed).Value;
                this.ArmingVelocityAverage = this.ResultBrakingDataSample.GetChannel(AddOnBraking.Braking_Misc_1.Arming_Velocity_Average).Value;
                this.VXHAtExtTriggerStart = this.ResultBrakingDataSample.GetChannel(AddOnBraking.Braking_Misc_1.VXH_at_Ext_Trigger_Start).Value;
                this.NormalizedBrakingDistance = this.ResultBrakingDataSample.GetChannel(AddOnBraking.Braking_Misc_2.Normalized_Braking_Distance).Value;
                this.EstimatedBrakingDistanceError = this.ResultBrakingDataSample.GetChannel(AddOnBraking.Braking_Misc_2.Estimated_Braking_Distance_Error).Value;
                this.VXHAtMeasurementStop = this.ResultBrakingDataSample.GetChannel(AddOnBraking.Braking_Misc_2.VXH_at_Measurement_Stop).Value;
                this.ExtTrigIntermBrakingDistance = this.ResultBrakingDataSample.GetChannel(AddOnBraking.Ext_Trig_Interm_Braking_.Ext_Trig_Interm_Braking_Distance).Value;
                this.ExtTrigIntermBrakingTime = this.ResultBrakingDataSample.GetChannel(AddOnBraking.Ext_Trig_Interm_Braking_.Ext_Trig_Interm_Braking_Time).Value;
                this.WindowedIntermBrakingDistance = this.ResultBrakingDataSample.GetChannel(AddOnBraking.Vel_Trig_Interm_Window.Windowed_Interm_Braking_Distance).Value;
                this.WindowedIntermBrakingTime = this.ResultBrakingDataSample.GetChannel(AddOnBraking.Vel_Trig_Interm_Window.Windowed_Interm_Braking_Time).Value;
                // The decimal is cast to int and then to the enum, so any fraction is truncated
                // toward zero. A value beyond the int range throws OverflowException. An int with
                // no named AbortReason member is still stored as its number.
                this.AbortReason = (AbortReason)(int)this.ResultBrakingDataSample.GetChannel(AddOnBraking.Braking_Status.Abort_Reason).Value;
                // This is a hard cast, so the channel must be a ChannelBool or
                // InvalidCastException is thrown. The constructor only ever yields AutoGood or
                // AutoBad, never None or a Manual value.
                this.BrakingQuality = ((SelreBex.DataInterpretation.ChannelBool)this.ResultBrakingDataSample.GetChannel(AddOnBraking.Braking_Status.EstimatedQualityThreshold1)).ValueBool ? BrakingQuality.AutoGood : BrakingQuality.AutoBad;
                // Week and milliseconds-in-week together give GPS time. For example, week 2 with
                // 1000 ms is 2 * 604,800,000 + 1000 = 1,209,601,000 ms since the GPS epoch.
                this.ADMAWeek = this.ResultBrakingDataSample.GetChannel(AddOnBraking.INS_Time_UTC.INS_Time_Week).Value;
                this.ADMATimeMS = this.ResultBrakingDataSample.GetChannel(AddOnBraking.INS_Time_UTC.INS_Time_msec).Value;
            }
            else
            {
                // A bare System.Exception with no message is raised, so callers cannot tell a null
                // sample from a wrong FormatID.
                throw new System.Exception();
            }
        }

        /// <summary>
        /// If invoked the exclude state will be changed in a predefined order which is AutoGood -> ManualBad -> AutoGood and AutoBad -> ManualGood -> AutoBad.
        /// </summary>
        public void ToggleBrakingResult()
        {
            // States come in pairs (AutoGood with ManualBad, AutoBad with ManualGood), so toggling
            // twice returns to the start. A Manual state can only be left by going back to its
            // Auto partner. None and any undefined enum value fall to None.
            switch (this.BrakingQuality)
            {
                case BrakingQuality.AutoGood:
                    this.BrakingQuality = BrakingQuality.ManualBad;
                    break;
                case BrakingQuality.AutoBad:
                    this.BrakingQuality = BrakingQuality.ManualGood;
                    break;
                case BrakingQuality.ManualGood:
                    this.BrakingQuality = BrakingQuality.AutoBad;
                    break;
                case BrakingQuality.ManualBad:
                    this.BrakingQuality = BrakingQuality.AutoGood;
                    break;
                default:
                    this.BrakingQuality = BrakingQuality.None;
                    break;
            }

            // The event is raised on every call, even when the quality stays None.
            this.OnBrakingResultChanged();
        }

        /// <summary>
        /// Can be used to attach a text note to to the braking result which can be managed separately as part of a 
        /// custom application. If invoked the BrakingNoteChanged event will be riased.
        /// </summary>
        /// <param name="note">Text note which can be attached to the braking messurement result.</param>
        public void SetBrakingNote(string note)
        {
            // The note is replaced without comparison, so the event fires even when the text is
            // the same or null.
            this.Note = note;
            this.OnNoteChanged();
        }

        /// <summary>
        /// If the braking quality changed the event will occur.
        /// </summary>
        protected void OnBrakingResultChanged()
        {
            // Both events start with an empty delegate, so invoking them needs no null check when
            // nobody has subscribed. Handlers run synchronously on the caller's thread.
            this.BrakingResultChanged(this, System.EventArgs.Empty);
        }

        /// <summary>
        /// If the notes changed the event will occur.
        /// </summary>
        protected void OnNoteChanged()
        {
            // This relies on the same empty-delegate initialisation as BrakingResultChanged.
            this.BrakingNoteChanged(this, System.EventArgs.Empty);
        }
    }
}
