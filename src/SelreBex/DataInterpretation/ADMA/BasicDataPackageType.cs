/*
 * Enumerates basic data package kinds, with Unknown as the zero default.
 */
namespace SelreBex.DataInterpretation.ADMA
{
  internal enum BasicDataPackageType
  {
    Unknown = 0,
    GBIN = 1,
    GRnD = 2,
    DeltaData = 3,
    SteeringRobotTargetData = 4,
  }   
}
