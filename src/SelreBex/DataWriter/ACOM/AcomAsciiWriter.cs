/*
 * Specializes the generic ASCII sample writer for ACOM samples by attaching an AcomAsciiHeader
 * bound to this writer.
 */
using SelreBex.DataInterpretation.ACOM;
using SelreBex.DataWriter.SampleWriter;

namespace SelreBex.DataWriter.ACOM
{
    public class AcomAsciiWriter : DataSampleAsciiWriter<AcomDataSample>
    {
        public AcomAsciiWriter() : base()
        {
            base.Header = new AcomAsciiHeader(this);
        }

        /// <summary>
        /// Every sample is accepted as valid, and the preprocessing step below does nothing.
        /// </summary>
        protected override bool CheckDataSampleValid(AcomDataSample dataSample)
        {
            return true;
        }

        protected override void PreprocessDataSampleInformation(AcomDataSample dataSample)
        {
            
        }
    }
}
