/*
 * Holds the device's signal I/O settings as two arrays of four entries each, filled when the
 * object is created. Each analog input has its own result state, starting NotRequested, and
 * defaults to Sf 1, bias 0 and an empty unit name.
 */
using SelreBex.DeviceSettingsIO.ContentProvider;

namespace SelreBex.DeviceSettingsIO.ADMA
{
    public class ADMASignalIOSettings
    {
        public ContentState ResultState { get; internal set; } = ContentState.NotRequested;

        /// <summary>
        /// All four slots already exist, so indexes 0 to 3 return an object unless the whole array
        /// is replaced through the public setter.
        /// </summary>
        public SignalAnalogIn[] AnalogIn { get; set; } = new SignalAnalogIn[4] { new SignalAnalogIn(), new SignalAnalogIn(), new SignalAnalogIn(), new SignalAnalogIn() };

        public SignalDigitalOut[] DigitalOut { get; set; } = new SignalDigitalOut[4] { new SignalDigitalOut(), new SignalDigitalOut(), new SignalDigitalOut(), new SignalDigitalOut() };

    }

    public class SignalAnalogIn
    {
        public ContentState ResultState { get; internal set; } = ContentState.NotRequested;

        public float Bias { get; internal set; }

        public float LiveData { get; internal set; }

        public float Sf { get; internal set; } = 1;

        public string Unitname { get; internal set; } = "";

        public bool Active { get; internal set; }

        public AnalogInActiveType ActiveType { get; internal set; }

        public AnalogInMode Mode { get; internal set; }
    }
}
