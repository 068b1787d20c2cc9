namespace SelreBex.DataProcessing.ADMA
{
    /// <summary>
    /// Declaration order follows the extraction cycle the member comments describe.
    /// </summary>
    internal enum ConfigExtractionStates
    {
        INIT_COLLECTING,        // this will move on to data collection
        COLLECTING,             // this will move on to stand by - this implies a valid config collected
        STAND_BY,               // will wait for a detection of a change of configuration
    }
}
