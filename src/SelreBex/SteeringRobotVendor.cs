namespace SelreBex
{
    /// <summary>
    /// Names the supported steering robot vendors by their ordinals.
    /// </summary>
    public enum SteeringRobotVendor
    {
        ABD, 
        VEHICO,
    }
}
