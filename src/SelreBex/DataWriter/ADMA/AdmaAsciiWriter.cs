using SelreBex.DataInterpretation.ADMA;
using SelreBex.DataWriter.SampleWriter;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace SelreBex.DataWriter.ADMA;

/// <summary>
/// This class is the writer for ASCII ADMA. It inherits <see cref="DataSampleAsciiWriter{T}"/> with its derived DataInterpretation and CalibrationData.
/// </summary>
[SuppressMessage("Style", "IDE0005:duplicate 'using' directives", Justification = "<Ausstehend>")]
public class AdmaAsciiWriter : DataSampleAsciiWriter<ADMADataSample>
{
  /// <summary>
  /// Default constructor of the ascii writer. This sets the header. The data format is automatically detected.
  /// </summary>
  public AdmaAsciiWriter()
  {
    // With UNKNOWN, the first preprocessed sample decides the format for the whole file.
    Header = new AdmaAsciiHeader(this, FormatID.UNKNOWN);
  }

  /// <summary>
  /// The constructor of the ascii writer with a specific data format ID. This sets the header.
  /// </summary>
  /// <param name="formatID"> The format of the data to be written. </param>
  public AdmaAsciiWriter(FormatID formatID)
  {
    // A fixed format means samples of any other format are neither taken into the header nor
    // exported.
    Header = new AdmaAsciiHeader(this, formatID);
  }

  /// <summary>
  /// This method pre-processes the general data sample information from the data sample.
  /// </summary>
  /// <param name="dataSample">The data sample which the header information is updated with.</param>
  [SuppressMessage("Style", "IDE0047:Extra Klammern können entfernt werden", Justification = "<Ausstehend>")]
  [SuppressMessage("Style", "IDE0041:Use \"is null\"-Prüfung", Justification = "<Ausstehend>")]
  [SuppressMessage("Style", "IDE0046:Auf bedingten Ausdruck umsetzen", Justification = "<Ausstehend>")]
  protected override void PreprocessDataSampleInformation(ADMADataSample dataSample)
  {
    // Adopt the sample's format only while none is fixed yet; from then on every sample is
    // compared against it.
    if ((Header as AdmaAsciiHeader).FormatID == FormatID.UNKNOWN)
    {
      (Header as AdmaAsciiHeader).FormatID = dataSample.FormatID;
    }
    if ((Header as AdmaAsciiHeader).FormatID != dataSample.FormatID)
    {
      // A sample of another format leaves the header untouched.
      return;
    }
    (Header as AdmaAsciiHeader).FormatVersion = dataSample.FormatVersionUsed;
    // Error and log message formats set only the format version, never the serial number or alias.
    if (dataSample.FormatID == FormatID.ADMA_ErrorDataFormat
    ||  dataSample.FormatID == FormatID.ADMA_LogMessage
    ||  dataSample.FormatID == FormatID.ADMA_LogMessageExtended)
      return;
      
    (Header as AdmaAsciiHeader).SerialNumber = dataSample.SerialNumber;
    (Header as AdmaAsciiHeader).Alias = dataSample.Alias;
  }

  /// <summary>
  /// This method tests if the data sample to be exported is valid.
  /// </summary>
  /// <param name="dataSample">The data sample to test for validity.</param>
  /// <returns>True if it is valid, false otherwise.</returns>
  protected override bool CheckDataSampleValid(ADMADataSample dataSample)
  {
    // While the header format is still UNKNOWN, only a sample whose own format is UNKNOWN passes.
    return (Header as AdmaAsciiHeader).FormatID == dataSample.FormatID;
  }
}
