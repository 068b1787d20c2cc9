namespace SelreBex.DataWriter
{
    /// <summary>
    /// Represents the states of a writer operation.
    /// </summary>
    public enum WriterState
    {
        /// <summary>
        /// Configuration being defined.
        /// </summary>
        Configuration,

        /// <summary>
        /// Initialisation in progress.
        /// </summary>
        Initialisation,

        /// <summary>
        /// Initialised and ready.
        /// </summary>
        Armed,

        /// <summary>
        /// Create datafile.
        /// </summary>
        CreateFile,

        /// <summary>
        /// Writing to datafile.
        /// </summary>
        Writing,

        /// <summary>
        /// Flushing the datafile.
        /// </summary>
        Flushing,

        /// <summary>
        /// Writing to datafile has finished.
        /// </summary>
        Closed
    }
}
