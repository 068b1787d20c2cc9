using SelreBex.DataInterpretation.ADMA.Header;
using static ADMAnet.ChannelIDCollection;

namespace SelreBex.DataInterpretation.ADMA
{
    /// <summary>
    /// A class to handle ADMA data samples
    /// </summary>
    public class ADMADataSample : DataSample
    {
        /// <summary>
        /// Get / set the ADMA header.
        /// </summary>
        public ADMAHeader ADMAHeader { get; internal set; }

        /// <summary>
        /// Gets the static <see cref="ADMADataSample"/> SelreBex ID of the ADMA fromat.
        /// </summary>
        public MessageTypeID SelreBexID { get; }

        /// <summary>
        /// Gets the <see cref="ADMADataSample"/> format ID  of the file.
        /// </summary>
        public FormatID FormatID { get; }

        /// <summary>
        /// Gets the <see cref="ADMADataSample"/> format name  of the file.
        /// </summary>
        public string FormatName { get; }

        /// <summary>
        /// Gets / sets the <see cref="ADMADataSample"/> serial number of the ADMA.
        /// </summary>
        public uint SerialNumber { get; internal set; }

        /// <summary>
        /// Gets / set the <see cref="ADMADataSample"/> alias of the ADMA.
        /// </summary>
        public string Alias { get; internal set; }

        /// <summary>
        /// Gets / sets the expected <see cref="System.Version"/> of the format  of the <see cref="ADMADataSample"/>.
        /// </summary>
        /// <remarks>This version is required in order to the format expectations,
        /// e.g. in case of a backward compatible Format Version v.1.0 is far to high which means the
        /// ADMA firmware or UMBus configuration needs to be upgrade.</remarks>
        public Version FormatVersionExpected { get; internal set; }

        /// <summary>
        /// Gets the <see cref="System.Version"/> of the format used to create the <see cref="ADMADataSample"/>.
        /// </summary>
        public Version FormatVersionUsed { get; }

        /// <summary>
        /// Get / set the ADMA header size in bytes.
        /// </summary>
        public uint HeaderSizeInByte { get; internal set; }

        /// <summary>
        /// Get / set the size of the ADMA data in bytes (including header size information).
        /// </summary>
        public uint DataSizeInByte { get; internal set; }

        /// <summary>
        /// FormatVersionUsed is set only here, so the version a sample was built from never changes
        /// afterwards. The sizes stay internally settable because the parsers replace them with the
        /// values from the received header.
        /// </summary>
        internal ADMADataSample(MessageFormatHeaderDefinition metaData, ChannelCollection measurementData) : base(measurementData)
        {
            // Fixed definition
            SelreBexID = metaData.SelreBexID;
            FormatID = metaData.FormatID;
            // FormatName is always derived from FormatID. The FormatName of the definition passed
            // in is not read.
            FormatName = $"{FormatID}";

            FormatVersionUsed = metaData.FormatVersion;

            // Parameterized variable definition
            HeaderSizeInByte = metaData.HeaderSizeInByte;
            DataSizeInByte = metaData.DataSizeInByte;
        }

        /// <summary>
        /// Creates a deep clone of the <see cref="ADMADataSample"/>.
        /// </summary>
        /// <returns></returns>
        public override DataSample DeepClone()
        {
            // The clone is built on the collection returned by _measurementData.Clone(), not on
            // the original one.
            ChannelCollection clonedData = (ChannelCollection)_measurementData.Clone();

            ADMADataSample clonedDataSample = new(new MessageFormatHeaderDefinition()
            {
                SelreBexID = this.SelreBexID,
                FormatID = this.FormatID,
                FormatName = this.FormatName,
                FormatVersion = this.FormatVersionUsed,
                HeaderSizeInByte = this.HeaderSizeInByte,
                DataSizeInByte = this.DataSizeInByte,
            }, clonedData)
            {
                // Serial number, alias and expected version go through the initializer because the
                // constructor only takes the format definition and the channels.
                SerialNumber = this.SerialNumber,
                Alias = this.Alias,
                FormatVersionExpected = this.FormatVersionExpected,
            };

            // Raw data and ADMAHeader are copied only when raw data is present. A sample without
            // raw data gives a clone whose ADMAHeader is null.
            if (RawData != null)
            {
                clonedDataSample.SetRawDataCloned(this.RawData!);
                clonedDataSample.ADMAHeader = ADMAHeader.DeepClone();
            }

            return clonedDataSample;
        }
    }

    /// <summary>
    /// A class representing a collection of <see cref="ADMADataSample"/> of one format and format version.
    /// </summary>
    /// <remarks>
    /// Initializes a new instance of the <see cref="AdmaDataSampleCollection"/> class.
    /// </remarks>
    public class AdmaDataSampleCollection(FormatID formatID,
                                          Version formatVersion) : DataSampleCollection<ADMADataSample>
    {
        /// <summary>
        /// Gets the <see cref="FormatID"/> of the <see cref="AdmaDataSampleCollection"/>.
        /// </summary>
        public FormatID FormatID { get; private set; } = formatID;

        /// <summary>
        /// Gets the <see cref="Version"/> of the <see cref="AdmaDataSampleCollection"/>.
        /// </summary>
        public Version FormatVersion { get; private set; } = formatVersion;

        /// <summary>
        /// Gets the target <see cref="ADMADataSample.SerialNumber"/> of the ADMA this data belongs to otherwise 0.
        /// </summary>
        public uint TargetSN { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="AdmaDataSampleCollection"/> class.
        /// </summary>
        /// <param name="formatID">The specific format ID expected in the datasample collection.</param>
        /// <param name="formatVersion">The specific format version expected in the datasample collection.</param>
        /// <param name="targetSN">The specific SN expected in the datasample collection.</param>
        public AdmaDataSampleCollection(FormatID formatID,
                                        Version formatVersion,
                                        uint targetSN) : this(formatID, formatVersion)
        {
            // The two-argument constructor leaves TargetSN at 0, which AddDataSample treats as
            // accepting any serial number.
            TargetSN = targetSN;
        }

        /// <inheritdoc/>
        public override void AddDataSample(ADMADataSample sample)
        {
            if (sample.FormatID == FormatID && sample.FormatVersionUsed == FormatVersion && (TargetSN == 0 || sample.SerialNumber == TargetSN))
            {
                _dataSamples.Add(sample);
            }
        }
    }
}
