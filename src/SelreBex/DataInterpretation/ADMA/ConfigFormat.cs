/*
 * Lists configuration encodings; an unset value defaults to Unknown, zero.
 */
namespace SelreBex.DataInterpretation.ADMA
{
  public enum ConfigFormat
  {
    Unknown = 0,
    Binary = 1,
    ASCII = 2
  }
}
