/*
 * Defines the numeric identifiers for one add-on's data. Each static class pairs a PackageID with
 * the IDs of the signals carried in that package. All members are uint constants, so nothing is
 * computed at run time, and C# copies each value into the code that uses it at compile time. A
 * changed number therefore only takes effect in assemblies rebuilt against it. Package IDs and
 * signal IDs overlap in range: 5016, for example, is both the PackageID of
 * LatDev_Short_Dist_TTD_Line_Right and the signal Short_Dist_Line1_POI1. A bare number alone
 * therefore does not say which kind of ID it is.
 */
namespace AddOnLatDev
{
  public static class LatDev_Status
  {
    public const uint PackageID = 5000;
    /// <summary>
    /// The signal ID here is the same number as the PackageID, 5000, so the two cannot be told
    /// apart by value alone.
    /// </summary>
    public const uint Status = 5000;
  }
  public static class LatDev_Short_Dist_to_Line
  {
    public const uint PackageID = 5005;
    public const uint Short_Dist_Line1_POI1 = 5016;
    public const uint Short_Dist_Line2_POI1 = 5017;
  }
  public static class LatDev_Short_Dist_TTD_Line_Left
  {
    /// <summary>
    /// The left and right line packages, 5014 and 5016, sit among the object package IDs, and their
    /// signal pairs 5041/5042 and 5047/5048 fall in the gap between the SO1 and SO2 signals.
    /// </summary>
    public const uint PackageID = 5014;
    public const uint Short_Dist_LineLeft_POI2 = 5041;
    public const uint TTD_LineLeft_POI2 = 5042;
  }
  public static class LatDev_Short_Dist_TTD_Line_Right
  {
    public const uint PackageID = 5016;
    public const uint Short_Dist_LineRight_POI3 = 5047;
    public const uint TTD_LineRight_POI3 = 5048;
  }
  public static class LatDev_Res_dist_PA
  {
    public const uint PackageID = 5008;
    public const uint Res_Dist_PA1_POI1 = 5023;
    public const uint Res_Dist_PA2_POI1 = 5024;
  }
  public static class LatDev_Pos_POI1_rel
  {
    /// <summary>
    /// The three POI position packages take package IDs 5001 to 5003 and the consecutive signal IDs
    /// 5008 to 5013, two per POI.
    /// </summary>
    public const uint PackageID = 5001;
    public const uint Lat_Rel_POI1 = 5008;
    public const uint Long_Rel_POI1 = 5009;
  }
  public static class LatDev_Pos_POI2_rel
  {
    public const uint PackageID = 5002;
    public const uint Lat_Rel_POI2 = 5010;
    public const uint Long_Rel_POI2 = 5011;
  }
  public static class LatDev_Pos_POI3_rel
  {
    public const uint PackageID = 5003;
    public const uint Lat_Rel_POI3 = 5012;
    public const uint Long_Rel_POI3 = 5013;
  }
  public static class LatDev_Res_Dist_Angle_SO1
  {
    /// <summary>
    /// SO1 starts the object series at package 5012 with signals 5035 to 5037. From SO2 on, each
    /// PackageID steps by 2 and its three signal IDs by 5, so SO2 has package 5018 and signals 5052
    /// to 5054.
    /// </summary>
    public const uint PackageID = 5012;
    public const uint Res_Dist_SO1_POI1 = 5035;
    public const uint Angle_SO1 = 5036;
    public const uint TTC_SO1_POI1 = 5037;
  }
  public static class LatDev_Res_Dist_Angle_SO2
  {

    public const uint PackageID = 5018;
    public const uint Res_Dist_SO2_POI1 = 5052;
    public const uint Angle_SO2 = 5053;
    public const uint TTC_SO2_POI1 = 5054;
  }
  public static class LatDev_Res_Dist_Angle_SO3
  {

    public const uint PackageID = 5020;
    public const uint Res_Dist_SO3_POI1 = 5057;
    public const uint Angle_SO3 = 5058;
    public const uint TTC_SO3_POI1 = 5059;
  }
  public static class LatDev_Res_Dist_Angle_SO4
  {

    public const uint PackageID = 5022;
    public const uint Res_Dist_SO4_POI1 = 5062;
    public const uint Angle_SO4 = 5063;
    public const uint TTC_SO4_POI1 = 5064;
  }
  public static class LatDev_Res_Dist_Angle_SO5
  {
    public const uint PackageID = 5024;
    public const uint Res_Dist_SO5_POI1 = 5067;
    public const uint Angle_SO5 = 5068;
    public const uint TTC_SO5_POI1 = 5069;
  }
  public static class LatDev_Res_Dist_Angle_SO6
  {
    public const uint PackageID = 5026;
    public const uint Res_Dist_SO6_POI1 = 5072;
    public const uint Angle_SO6 = 5073;
    public const uint TTC_SO6_POI1 = 5074;
  }
  public static class LatDev_Res_Dist_Angle_SO7
  {
    public const uint PackageID = 5028;
    public const uint Res_Dist_SO7_POI1 = 5077;
    public const uint Angle_SO7 = 5078;
    public const uint TTC_SO7_POI1 = 5079;
  }
  public static class LatDev_Res_Dist_Angle_SO8
  {
    public const uint PackageID = 5030;
    public const uint Res_Dist_SO8_POI1 = 5082;
    public const uint Angle_SO8 = 5083;
    public const uint TTC_SO8_POI1 = 5084;
  }
  public static class LatDev_Res_Dist_Angle_SO9
  {
    public const uint PackageID = 5032;
    public const uint Res_Dist_SO9_POI1 = 5087;
    public const uint Angle_SO9 = 5088;
    public const uint TTC_SO9_POI1 = 5089;
  }
  public static class LatDev_Res_Dist_Angle_SO10
  {
    public const uint PackageID = 5034;
    public const uint Res_Dist_SO10_POI1 = 5092;
    public const uint Angle_SO10 = 5093;
    public const uint TTC_SO10_POI1 = 5094;
  }
  public static class LatDev_Res_Dist_Angle_SO11
  {
    public const uint PackageID = 5036;
    public const uint Res_Dist_SO11_POI1 = 5097;
    public const uint Angle_SO11 = 5098;
    public const uint TTC_SO11_POI1 = 5099;
  }
  public static class LatDev_Res_Dist_Angle_SO12
  {
    public const uint PackageID = 5038;
    public const uint Res_Dist_SO12_POI1 = 5102;
    public const uint Angle_SO12 = 5103;
    public const uint TTC_SO12_POI1 = 5104;
  }
  public static class LatDev_Res_Dist_Angle_SO13
  {
    public const uint PackageID = 5040;
    public const uint Res_Dist_SO13_POI1 = 5107;
    public const uint Angle_SO13 = 5108;
    public const uint TTC_SO13_POI1 = 5109;
  }
  public static class LatDev_Res_Dist_Angle_SO14
  {
    public const uint PackageID = 5042;
    public const uint Res_Dist_SO14_POI1 = 5112;
    public const uint Angle_SO14 = 5113;
    public const uint TTC_SO14_POI1 = 5114;
  }
  public static class LatDev_Res_Dist_Angle_SO15
  {
    public const uint PackageID = 5044;
    public const uint Res_Dist_SO15_POI1 = 5117;
    public const uint Angle_SO15 = 5118;
    public const uint TTC_SO15_POI1 = 5119;
  }
  public static class LatDev_Res_Dist_Angle_SO16
  {
    /// <summary>
    /// SO16 ends the series: 5014 + 2×16 = 5046 for the package and 5042 + 5×16 = 5122 for its
    /// first signal, matching the step rule for every object from 2 to 16.
    /// </summary>
    public const uint PackageID = 5046;
    public const uint Res_Dist_SO16_POI1 = 5122;
    public const uint Angle_SO16 = 5123;
    public const uint TTC_SO16_POI1 = 5124;
  }
}
