/*
 * Defines target data identifiers: each static class holds a PackageID and the uint signal IDs
 * carried in that package. All are compile-time constants that callers inline, so a change here
 * needs those callers rebuilt. The values equal those in the SteeringRobot namespace class for
 * class, so editing one set without the other makes the two disagree. Package IDs step by one from
 * 7000 to 7012, and signal IDs climb from 7000 to 7032, skipping 7001, 7002, 7004 and 7005.
 */
namespace TargetData
{
  public static class Longitude_Position
  {
    public const uint PackageID = 7000;
    public const uint Longitude = 7000;
  }

  public static class Latitude_Position
  {
    public const uint PackageID = 7001;
    public const uint Latitude = 7003;
  }

  public static class Height_Position
  {
    public const uint PackageID = 7002;
    public const uint Height = 7006;

  }
  public static class Velocity
  {
    /// <summary>
    /// Multi-signal packages take consecutive signal IDs; Velocity, for example, holds 7007 to 7009
    /// for its three components.
    /// </summary>
    public const uint PackageID = 7003;
    public const uint Velocity_North = 7007;
    public const uint Velocity_East = 7008;
    public const uint Velocity_Z = 7009;
  }

  public static class Accelerations
  {
    public const uint PackageID = 7004;
    public const uint Acceleration_X = 7010;
    public const uint Acceleration_Y = 7011;
    public const uint Acceleration_Z = 7012;
  }

  public static class Angle_Roll_Pitch_Yaw
  {
    public const uint PackageID = 7005;
    public const uint Roll_Angle = 7013;
    public const uint Pitch_Angle = 7014;
    public const uint Yaw_Angle = 7015;
  }

  public static class Rates
  {
    public const uint PackageID = 7006;
    public const uint Velocity_Roll = 7016;
    public const uint Velocity_Pitch = 7017;
    public const uint Velocity_Yaw = 7018;
  }

  public static class Angle
  {
    public const uint PackageID = 7007;
    public const uint Tracking_Angle = 7019;
    public const uint Slip_Angle = 7020;
    public const uint Slip_Angle_Offset = 7021;
    public const uint Slip_Angle_Error = 7022;
  }

  public static class Acceleration
  {
    public const uint PackageID = 7008;
    /// <summary>
    /// Acceleration (package 7008, one yaw signal) is a different class from Accelerations (package
    /// 7004, three axes).
    /// </summary>
    public const uint Yaw_Acceleration = 7023;
  }

  public static class Time
  {
    public const uint PackageID = 7009;
    public const uint GNSS_Time = 7024;
  }

  public static class CodeVersion
  {
    public const uint PackageID = 7010;
    public const uint Code_Version = 7025;
  }

  public static class Status_GNSS_and_System
  {
    public const uint PackageID = 7011;
    public const uint Satellites = 7026;
    public const uint GNSS_Day_Higher = 7027;
    public const uint Status = 7028;
    public const uint DiffAge = 7029;
    public const uint GNSS_Day_Lower = 7030;
  }

  public static class ADMA_SN_and_Motion_Pack_Type
  {
    public const uint PackageID = 7012;
    public const uint ADMA_SN = 7031;
    public const uint Motion_Pack_Type = 7032;
  }
}
