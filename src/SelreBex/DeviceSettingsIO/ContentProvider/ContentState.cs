namespace SelreBex.DeviceSettingsIO.ContentProvider
{
    /// <summary>
    /// Defines the state of a JSON request
    /// </summary>
    public enum ContentState
    {
        /// <summary>
        /// Json request contains default settings
        /// </summary>
        Default = 0,

        /// <summary>
        /// Json request was not requested
        /// </summary>
        NotRequested = 1,

        /// <summary>
        /// Json request has valid content
        /// </summary>
        Valid = 2,

        /// <summary>
        /// Server response, that document was not found
        /// </summary>
        NotExisting = 3,

        /// <summary>
        /// Error while parsing JSON structure or if JSON object is not as expected
        /// </summary>
        ParsingError = 4,

        /// <summary>
        /// Request to server timed out 
        /// </summary>
        Timeout = 5,

        /// <summary>
        /// Request was canceld
        /// </summary>
        Canceld = 6
    }
}
