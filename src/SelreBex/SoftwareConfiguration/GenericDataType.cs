namespace SelreBex.SoftwareConfiguration
{
    /// <summary>
    /// The different kind of base data types, which can be stored 
    /// </summary>
    public enum GenericDataType
    {
        /// <summary>
        /// Values follow declaration order, so inserting a member renumbers every later one.
        /// </summary>
        UINT,
        INT,
        STRING,
        BOOL,
        DOUBLE,
        FLOAT,
        DECIMAL,
        IP,
        VERSION,
        CULTUREINFO,
        UNIT
    }
}
