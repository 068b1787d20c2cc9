namespace SelreBex
{
    /// <summary>
    /// Do not change.
    /// </summary>
    public enum FormatID
    {
        /// <summary>
        /// Values are identifiers, not flags. UNKNOWN is 1, so default(FormatID), which is 0,
        /// matches no member.
        /// </summary>
        UNKNOWN = 0x0001,


        /// <summary>
        /// 0x10003000
        /// </summary>
        ADMAnet = 0x10003000,

        /// <summary>
        /// 0x10006000
        /// </summary>
        AddOnLatDev = 0x10006000,

        /// <summary>
        /// 0x10004000
        /// </summary>
        AddOnBraking = 0x10004000,

        /// <summary>
        /// 0x20001000
        /// </summary>
        AddOnDelta = 0x20001000,


        /// <summary>
        /// 0x20002000
        /// </summary>
        TargetData = 0x20002000,

        /// <summary>
        /// 0x20002001
        /// </summary>
        SRData = 0x20002001,

        /// <summary>
        /// 0x20004000
        /// </summary>
        ADMADebug = 0x20004000,

        /// <summary>
        /// 0x0002
        /// </summary>
        ADMA_ErrorDataFormat = 0x0002,

        /// <summary>
        /// 0x0003
        /// </summary>
        ADMA_LogMessage = 0x0003,

        /// <summary>
        /// 0x0004
        /// </summary>
        ADMA_LogMessageExtended = 0x0004,

        /// <summary>
        /// 0x0005
        /// </summary>
        UNAV = 0x0005
    }
}
