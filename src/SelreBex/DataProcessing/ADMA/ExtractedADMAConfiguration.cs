using SelreBex.DeviceSettingsIO.ADMA;

namespace SelreBex.DataProcessing.ADMA
{
    public class ExtractedADMAConfiguration
    {
        // collection status
        public bool Complete { get; private set; }

        // timestamp of the extracted configuration
        public decimal INSTimestamp { get; private set; }

        // settings in plain text form
        public string SettingsAsText { get; private set; }

        // settings in settings object form
        public ADMASettings? SettingsAsObject { get; private set; }

        /// <summary>
        /// Complete defaults to true; pass false when the settings were only partly collected.
        /// </summary>
        public ExtractedADMAConfiguration(string settings, decimal insTimestamp, bool complete = true)
        {
            INSTimestamp = insTimestamp;
            Complete = complete;
            SettingsAsText = settings;

            // A parse failure is swallowed, leaving SettingsAsObject null while SettingsAsText
            // still holds the raw input, so callers must null-check the object.
            try
            {
                // creates ADMA settings from the string contents
                SettingsAsObject = new ADMASettingsFactory().LoadSettingsFromINIContent(settings);
            }
            catch 
            {
                // ignored
            }
        }
    }
}
