using SelreBex.DeviceSettingsIO.ContentProvider;

namespace SelreBex.DeviceSettingsIO.ADMA
{
    /// <summary>
    /// ADMA External velocity settings
    /// </summary>
    public class ADMAExternVelocitySettings
    {
        /// <summary>
        /// Starts as NotRequested; until it changes, every value below is only the default given
        /// here.
        /// </summary>
        public ContentState ResultState { get; internal set; } = ContentState.NotRequested;

        /// <summary>
        /// Analog X Scale factor
        /// </summary>
        public float AnalogXSf { get; internal set; } = 100;

        /// <summary>
        /// Analog X STDDev
        /// </summary>
        public float AnalogXStddev { get; internal set; } = 0.5f;

        /// <summary>
        /// Analog Y Scale factor
        /// </summary>
        public float AnalogYSf { get; internal set; } = 100;

        /// <summary>
        /// Analog Y STDDev
        /// </summary>
        public float AnalogYStddev { get; internal set; } = 0.5f;

        public bool CorrectInsVelZActive { get; internal set; }

        /// <summary>
        /// Digital X scalfactor
        /// </summary>
        public float DigitalXSf { get; internal set; } = 0.0001f;

        /// <summary>
        /// Digital X STDDev
        /// </summary>
        public float DigitalXStddev { get; internal set; } = 0.1f;

        /// <summary>
        /// Digital Y scalfactor
        /// </summary>
        public float DigitalYSf { get; internal set; } = 0.0001f;

        /// <summary>
        /// Digital Y STDDev
        /// </summary>
        public float DigitalYStddev { get; internal set; } = 0.1f;

        /// <summary>
        /// No default is given, so the delay starts at zero.
        /// </summary>
        public float Delay { get; internal set; }

        /// <summary>
        /// External velocity active  - on / off
        /// </summary>
        public EvelKFState KfActive { get; internal set; } = EvelKFState.ON;

        public bool OutageLogicActive { get; internal set; }

        /// <summary>
        /// Defaults to 20, while the other numeric fields without an initializer start at zero.
        /// </summary>
        public int OutageTime { get; internal set; } = 20;

        /// <summary>
        /// External velocity Source - speedsensor, analog, digital, none
        /// </summary>
        public EvelSource Source { get; internal set; }

        /// <summary>
        /// XActive and YActive both start as false; Source starts at the enum's zero value.
        /// </summary>
        public bool XActive { get; internal set; }

        public bool YActive { get; internal set; }
    }
}
