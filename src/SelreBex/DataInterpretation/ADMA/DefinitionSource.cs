/*
 * Names two definition sources; an unset value defaults to Internal, zero.
 */
namespace SelreBex.DataInterpretation.ADMA
{
  internal enum DefinitionSource
  {
    Internal = 0,
    External
  }
}
