using SelreBex.DeviceSettingsIO.ContentProvider;

namespace SelreBex.DeviceSettingsIO.ADMA
{
    /// <summary>
    /// Settings of the braking add-on data output. All setters are internal, so only this assembly
    /// fills them. ResultState starts as NotRequested, and until it changes every value here is
    /// just its default. Most numbers default to zero. GeneralBrakeCounterResetPort defaults to 1
    /// instead, because its allowed range is 1 to 8 and zero is not accepted. GeneralDataSource and
    /// MainVelTriggerStartVelocityMode are raw codes, with meanings given only in their summaries
    /// (0 or 1). Velocities and thresholds are plain doubles with no range checks here, so any
    /// limits, such as CalcNormingVelocity not being 0.0, must be enforced where the values are
    /// set.
    /// </summary>
    public class ADMAAddOnBrakingOutputSettings : GenericDataOutputSettings
    {
        /// <summary>
        /// Result state of the request
        /// </summary>
        public ContentState ResultState { get; internal set; } = ContentState.NotRequested;

        /// <summary>
        /// 0 : All Events Triggered by Main Event / [1] : Each Event triggered by individual Eevent
        /// </summary>
        public uint GeneralDataSource { get; internal set; }

        /// <summary>
        /// Break count reset enabled
        /// </summary>
        public bool GeneralBrakeCounterResetEnabled { get; internal set; }

        /// <summary>
        /// Note : Reset port must be between 1 and 8, zero not allowed!
        /// </summary>
        public uint GeneralBrakeCounterResetPort { get; internal set; } = 1;

        /// <summary>
        /// Arming Tolerancy enabled
        /// </summary>
        public bool ArmingToleranceEnabled { get; internal set; }

        /// <summary>
        /// Limit speed for armed
        /// </summary>
        public double ArmingVelLimitUp { get; internal set; }

        /// <summary>
        /// Limit speed for disarmed
        /// </summary>
        public double ArmingVelLimitLow { get; internal set; }

        /// <summary>
        /// Prearmed duration
        /// </summary>
        public double ArmingPrearmedDuration { get; internal set; }

        /// <summary>
        /// Arming accleration threshold
        /// </summary>
        public double ArmingAccelThreshold { get; internal set; }

        /// <summary>
        /// Arming Velocity averaging time
        /// </summary>
        public double ArmingVelAveragingTime { get; internal set; }

        /// <summary>
        /// Abort AX limit G in Gs
        /// </summary>
        public double AbortAXHLimit { get; internal set; }

        /// <summary>
        /// Main event trigger external start 
        /// </summary>
        public bool MainExtTriggerStartEnabled { get; internal set; }

        /// <summary>
        /// Main event trigger external start POrt 
        /// </summary>
        public uint MainExtTriggerPort { get; internal set; }

        /// <summary>
        /// Main event trigger external start delay
        /// </summary>
        public double MainExtTriggerDelay { get; internal set; }

        /// <summary>
        /// Main event trigger external power enabled
        /// </summary>
        public bool MainExtTriggerPowerEnabled { get; internal set; }

        /// <summary>
        /// Main event trigger external stop enabled
        /// </summary>
        public bool MainExtTriggerStopEnabled { get; internal set; }

        /// <summary>
        /// Main event trigger velocity enabled
        /// </summary>
        public bool MainVelTriggerEnabled { get; internal set; }

        /// <summary>
        /// Main event trigger start velocit in m/s
        /// </summary>
        public double MainVelTriggerStartVelocity { get; internal set; }

        /// <summary>
        /// Main event tirgger stoP velocity in m/s
        /// </summary>
        public double MainVelTriggerStopVelocity { get; internal set; }

        /// <summary>
        /// Main event tirgger velocity source [0]: Zero[1]: Continues Calculation over Window Time
        /// </summary>
        public uint MainVelTriggerStartVelocityMode { get; internal set; }


        /// <summary>
        /// Itermediate window calulation enabled
        /// </summary>
        public bool IntermVelWindowCalcEnabled { get; internal set; }

        /// <summary>
        /// Itermediate trigger start velocity
        /// </summary>
        public double IntermVelTriggerStartVelocity { get; internal set; }

        /// <summary>
        /// Itermediate trigger stop velocity
        /// </summary>
        public double IntermVelTriggerStopVelocity { get; internal set; }

        /// <summary>
        /// Zero velocity in m/s for calculation of real braking behavior(!=0.0)
        /// </summary>
        public double CalcNormingVelocity { get; internal set; }

        /// <summary>
        /// Percentage of speed for calulation start time based on TTS formula
        /// </summary>
        public double CalcMFDDPercentOfSpeedStart { get; internal set; }

        /// <summary>
        /// Percentage of speed for calulation stop time based on TTS formula
        /// </summary>
        public double CalcMFDDPercentOfSpeedStop { get; internal set; }

        /// <summary>
        /// Estimated quality threshold in meters
        /// </summary>
        public double StatusEstimatedQualityThreshold { get; internal set; }

        /// <summary>
        /// Status Velocity Threshold in m/s
        /// </summary>
        public double StatusVelThreshold1 { get; internal set; }

        /// <summary>
        /// Status Velocity Threshold in m/s
        /// </summary>
        public double StatusVelThreshold2 { get; internal set; }


    }
}
