using SelreBex.DataInterpretation.ADMA.Header;
using SelreBex.Logging;

namespace SelreBex.DataInterpretation.ADMA
{
    /// <summary>
    /// Interpreter class to interpret data received from ADMA according to SelreBex Data Format Specification
    /// and make a request for available DataFormats. Every sample returned is a cloned message format taken from the database.
    /// </summary>
    /// <seealso cref="ADMADataSample">
    /// Self explanatory, please read the documentation of <see cref="ADMADataSample"/>
    /// </seealso>
    public class ADMAInterpreter : DataInterpreter<ADMADataSample>
    {
        /// <summary>
        /// MessageFormatCollection containing all MessageFormats supported by the ADMA. It must be a new instance created at the time read
        /// the database.
        /// <br>See <see cref="MessageFormatCollection"/> to get more information about data types supported by ADMA.</br>
        /// </summary>
        private readonly MessageFormatCollection messageFormats = null;

        /// <summary>
        /// Meta data collection that needs to be initialized when reading the database file, and it may contain
        /// informationr regarding LegacyChannels, GMMChannels and GMMChannelPacakges
        /// </summary>
        private readonly AdmaMetaDataCollection admaMetaDataCollection;

        /// <summary>
        /// Property to return the available formats supported by the ADMA as per the database information.
        /// </summary>
        public IEnumerable<FormatID> AvailableFormatIDs => messageFormats?.AvailableMessageFormats;

        /// <summary>
        /// It maps the ids to its repsective byte data counterparts in a dictionary.
        /// </summary>
        private readonly Dictionary<BasicDataPackageType, byte[]> _basicHeaderDefinitions = new Dictionary<BasicDataPackageType, byte[]>()
        {
            { BasicDataPackageType.GBIN, new byte[] { 71, 66, 73, 78 } },
            { BasicDataPackageType.GRnD, new byte[] { 71, 82, 110, 68 } },
            { BasicDataPackageType.DeltaData, new byte[] { 192, 181, 62, 112 } },
            { BasicDataPackageType.SteeringRobotTargetData, new byte[] { 192, 181, 62, 0 } },
        };

        /// <summary>
        /// Only TargetData and SRData are accepted. This default decides how a steering robot
        /// target preamble is decoded until it is changed.
        /// </summary>
        private FormatID _preferredFormatID = FormatID.TargetData;
        /// <summary>
        /// Gets and sets the preferred FormatID. Steering Target data can be interpreted either as
        /// GMMSteeringRobotTargetDataGeGaBe or as GMMSteeringRobotTargetDataGeGaMon; other values are ignored.
        /// Reading from raw data might results in false positve matchings because both have the
        /// same preambel/header.
        /// </summary>
        public FormatID PreferredFormatID
        {
            get { return _preferredFormatID; }
            set
            {
                // Any other value is ignored without an exception, and so is a value equal to the
                // current one.
                if (_preferredFormatID != value && (value == FormatID.TargetData || value == FormatID.SRData))
                {
                    _preferredFormatID = value;
                }
            }
        }

        /// <summary>
        /// internally used to create all the instances of messageformats based on the database given.
        /// </summary>
        public ADMAInterpreter()
        {
            messageFormats = new MessageFormatCollection();
            // The metadata collection is built on the same format collection instance, so both
            // answer from the same formats.
            admaMetaDataCollection = new AdmaMetaDataCollection(messageFormats);
        }
        /// <summary>
        /// Returns available versions for the given format ID from the database
        /// </summary>
        /// <param name="formatID">GMM FormatID</param>
        public IEnumerable<Version> GetAvailableVersions(FormatID formatID) => messageFormats?.GetAvailableVersions(formatID);

        /// <summary>
        /// Returns instance of ADMADataSample initiliazed with and it uses the latest version from the database.
        /// </summary>
        /// <param name="formatID">GMM FormatID</param>
        public ADMADataSample CreateDataSample(FormatID formatID)
        {
            // Max picks the highest database version. On an empty list it returns null, because
            // Version is a reference type.
            Version formatVersion = messageFormats.GetAvailableVersions(formatID).Max();
            return CreateDataSample(formatID, formatVersion);
        }
        public ADMADataSample CreateDataSample(FormatID formatID, Version formatVersion)
        {
            // Each call returns a fresh clone, so every helper below that calls CreateDataSample
            // builds a new sample per call.
            return messageFormats.GetClonedMessageFormat(formatID, formatVersion);
        }
        /// <summary>
        /// Returns instance of ADMADataSample initiliazed with and it uses the latest version from the database.
        /// <br>Note that it identifies the format by itself and continue processing it</br>
        /// It uses a stream and should be used explicitely if data is received through stream and no more array access
        /// is possible.
        /// </summary>
        /// <param name="rawData">stream</param>
        /// <seealso cref="ADMADataSample"/>
        public override ADMADataSample CreateDataSample(Stream rawData)
        {
            return createFromStream(rawData);
        }

        /// <summary>
        /// Returns instance of ADMADataSample initiliazed with and it uses the latest version from the database.
        /// </summary>
        /// <param name="data">ReceivedData</param>
        /// <seealso cref="ADMADataSample"/>
        public override ADMADataSample CreateDataSample(ReceivedData data) => CreateDataSample(data.ReceivedBytes.ToArray());

        /// <summary>
        /// Returns instance of ADMADataSample initiliazed with and it uses the latest version from the database.
        /// </summary>
        /// <param name="data">byte array</param>
        public override ADMADataSample CreateDataSample(byte[] data)
        {
            // The MemoryStream wraps the array without copying it and is disposed when the method
            // returns.
            using var stream = new MemoryStream(data);
            return createFromStream(stream);
        }

        /// <summary>
        /// Not supported!
        /// </summary>
        /// <exception cref="NotSupportedException"></exception>
        public override ADMADataSample CreateDataSample(string data)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Decodes every package of the received data in turn and queues the samples.
        /// </summary>
        /// <param name="data">ReceivedData</param>
        public override void CreateMultiDataSample(ReceivedData data) => CreateMultiDataSample(data.ReceivedBytes.ToArray());

        /// <summary>
        /// Decodes every package of the byte array in turn and queues the samples.
        /// </summary>
        /// <param name="data">byte array</param>
        public override void CreateMultiDataSample(byte[] data)
        {
            // Packages are decoded back to back from one stream. Each createFromStream call must
            // advance the position, or the loop would not end.
            using var stream = new MemoryStream(data);
            while (stream.Position < stream.Length)
            {
                ADMADataSample sample = createFromStream(stream);
                // Null means an unknown preamble, a tail shorter than a preamble, or a swallowed
                // error, and the remaining bytes are then dropped. RawDataIncompleteException and
                // DataFormatUnknownException propagate instead, and the samples queued so far stay
                // in _sampleQueue.
                if (sample == null)
                {
                    break;
                }
                _sampleQueue.Enqueue(sample);
            }
        }

        /// <summary>
        /// Not supported!
        /// </summary>
        /// <exception cref="NotSupportedException"></exception>
        public override void CreateMultiDataSample(string data)
        {
            throw new NotSupportedException();
        }

        public override int GetMaxPackageSize()
        {
            return admaMetaDataCollection.GetMaxPackageSize();
        }

        /// <summary>
        /// Gets the Channel ID and its corresponding Channel Name.
        /// </summary>
        /// <param name="formatID">GMM FormatID for which Channel ID and Channel Name required</param>
        public Dictionary<uint, string> GetChannelIDsNames(FormatID formatID) => CreateDataSample(formatID).GetChannelIDsNames();
        public Dictionary<uint, string> GetChannelIDsNames(FormatID formatID, Version formatVersion) => CreateDataSample(formatID, formatVersion).GetChannelIDsNames();


        /// <summary>
        /// Gets the GMNChannelPackage ID and its corresponding GMNChannelPackage Name from ModularMeasurementSystem.
        /// </summary>
        /// <param name="formatId">GMM FormatID for IDs required</param>
        public Dictionary<uint, string> GetPackageIDsNames(FormatID formatId) => CreateDataSample(formatId).GetPackageIDsNames();
        public Dictionary<uint, string> GetPackageIDsNames(FormatID formatId, Version formatVersion) => CreateDataSample(formatId, formatVersion).GetPackageIDsNames();

        /// <summary>
        /// Returns the ModularMeasurementSystem Channel IDs
        /// </summary>
        /// <param name="formatID">GMM FormatID for names required</param>
        public IEnumerable<uint> GetChannelIDs(FormatID formatID) => admaMetaDataCollection.GetChannelIDs(formatID);
        public IEnumerable<uint> GetChannelIDs(FormatID formatID, Version formatVersion) => admaMetaDataCollection.GetChannelIDs(formatID, formatVersion);


        /// <summary>
        /// Returns the ModularMeasurementSystem Channel IDs for a given ChannelPackage
        /// </summary>
        /// <param name="formatID">GMM FormatID for names required</param>
        /// <param name="packageID">ModularMeasurementSystem ChannelPackage</param>
        public IEnumerable<uint> GetChannelIDsFromPackageID(FormatID formatID, uint packageID) => admaMetaDataCollection.GetChannelIDsFromPackageID(formatID, packageID);
        public IEnumerable<uint> GetChannelIDsFromPackageID(FormatID formatID, Version formatVersion, uint packageID) => admaMetaDataCollection.GetChannelIDsFromPackageID(formatID, formatVersion, packageID);

        /// <summary>
        /// Returns the ChannelPaackage IDs contained in the ModularMeasurementSystem
        /// </summary>
        /// <param name="formatID">GMM FormatID for names required</param>
        public IEnumerable<uint> GetPackagesIDs(FormatID formatID) => admaMetaDataCollection.GetPackageIDs(formatID);
        public IEnumerable<uint> GetPackagesIDs(FormatID formatID, Version formatVersion) => admaMetaDataCollection.GetPackageIDs(formatID, formatVersion);

        /// <summary>
        /// Gets the channel names existing in the ModularMeasurementSystem
        /// </summary>
        /// <param name="formatID">GMM FormatID for names required</param>
        /// <returns></returns>
        public IEnumerable<string> GetChannelNames(FormatID formatID) => admaMetaDataCollection.GetChannelNames(formatID);
        public IEnumerable<string> GetChannelNames(FormatID formatID, Version formatVersion) => admaMetaDataCollection.GetChannelNames(formatID, formatVersion);

        /// <summary>
        /// Gets the ChannelPackage names existing in the ModularMeasurementSystem
        /// </summary>
        /// <param name="formatID">GMM FormatID for names required</param>
        public IEnumerable<string> GetPackageNames(FormatID formatID) => admaMetaDataCollection.GetPackageNames(formatID);
        public IEnumerable<string> GetPackageNames(FormatID formatID, Version formatVersion) => admaMetaDataCollection.GetPackageNames(formatID, formatVersion);

        /// <summary>
        /// Gets the channel names based on the channel IDs existing in ModularMeasurementSystem
        /// </summary>
        /// <param name="formatID">GMM FormatID for names required</param>
        /// <param name="channelIDs">List of GMMChannelIDs</param>
        public IEnumerable<string> GetChannelNames(FormatID formatID, params uint[] channelIDs) => CreateDataSample(formatID).GetChannelNames(channelIDs);
        public IEnumerable<string> GetChannelNames(FormatID formatID, Version formatVersion, params uint[] channelIDs) => CreateDataSample(formatID, formatVersion).GetChannelNames(channelIDs);

        /// <summary>
        /// Gets the ChannelPackage names based on the channel IDs present in ModularMeasurementSystem
        /// </summary>
        /// <param name="formatID">GMM FormatID for names required</param>
        /// <param name="channelIDs">List of GMMChannelIDs</param>
        public IEnumerable<string> GetPackageNames(FormatID formatID, params uint[] channelIDs) => CreateDataSample(formatID).GetPackageNames(channelIDs);
        public IEnumerable<string> GetPackageNames(FormatID formatID, Version formatVersion, params uint[] channelIDs) => CreateDataSample(formatID, formatVersion).GetPackageNames(channelIDs);

        /// <summary>
        /// Gets the Units based on the channel IDs existing in ModularMeasurementSystem
        /// </summary>
        /// <param name="formatID">GMM FormatID for names required</param>
        public IEnumerable<Unit> GetUnits(FormatID formatID) => CreateDataSample(formatID).GetUnits();
        public IEnumerable<Unit> GetUnits(FormatID formatID, Version formatVersion) => CreateDataSample(formatID, formatVersion).GetUnits();

        /// <summary>
        /// Gets the units of set of channels/channel ids selected
        /// </summary>
        /// <param name="formatID">GMM FormatID for names required</param>
        /// <param name="channelIDs">Channel IDs</param>
        public IEnumerable<Unit> GetUnits(FormatID formatID, params uint[] channelIDs) => CreateDataSample(formatID).GetUnits(channelIDs);
        public IEnumerable<Unit> GetUnits(FormatID formatID, Version formatVersion, params uint[] channelIDs) => CreateDataSample(formatID, formatVersion).GetUnits(channelIDs);

        /// <summary>
        /// Gets the Units based on the channel IDs existing in ModularMeasurementSystem
        /// </summary>
        /// <param name="formatID">GMM FormatID for names required</param>
        public IEnumerable<string> GetUnitNames(FormatID formatID) => CreateDataSample(formatID).GetUnitNames();
        public IEnumerable<string> GetUnitNames(FormatID formatID, Version formatVersion) => CreateDataSample(formatID, formatVersion).GetUnitNames();

        /// <summary>
        /// Gets the units of set of channels/channel ids selected
        /// </summary>
        /// <param name="formatID">GMM FormatID for names required</param>
        /// <param name="channelIDs">Channel IDs</param>
        public IEnumerable<string> GetUnitNames(FormatID formatID, params uint[] channelIDs) => CreateDataSample(formatID).GetUnitNames(channelIDs);
        public IEnumerable<string> GetUnitNames(FormatID formatID, Version formatVersion, params uint[] channelIDs) => CreateDataSample(formatID, formatVersion).GetUnitNames(channelIDs);

        /// <summary>
        /// Returns the ModularMeasurementSystem Channel IDs in array format
        /// </summary>
        /// <param name="formatID">GMM FormatID for names required</param>
        public uint[] GetChannelIDsAsArray(FormatID formatID) => CreateDataSample(formatID).GetChannelIDsAsArray();
        public uint[] GetChannelIDsAsArray(FormatID formatID, Version formatVersion) => CreateDataSample(formatID, formatVersion).GetChannelIDsAsArray();

        /// <summary>
        /// Returns the ModularMeasurementSystem ChannelID available ChannelPackages in array format.
        /// </summary>
        /// <param name="formatID">GMM FormatID for names required</param>
        public uint[] GetPackagesIDsAsArray(FormatID formatID) => CreateDataSample(formatID).GetPackageIDsAsArray();
        public uint[] GetPackagesIDsAsArray(FormatID formatID, Version formatVersion) => CreateDataSample(formatID, formatVersion).GetPackageIDsAsArray();

        /// <summary>
        /// Returns the channels available Names in ModularMeasurementSystem in array format
        /// </summary>
        /// <param name="formatID">GMM FormatID for names required</param>
        public string[] GetChannelNamesAsArray(FormatID formatID) => CreateDataSample(formatID).GetChannelNamesAsArray();
        public string[] GetChannelNamesAsArray(FormatID formatID, Version formatVersion) => CreateDataSample(formatID, formatVersion).GetChannelNamesAsArray();

        /// <summary>
        /// Gets the available Package names in ModularMeasurementSystem in array format.
        /// </summary>
        /// <param name="formatID">GMM FormatID for names required</param>
        public string[] GetPackageNamesAsArray(FormatID formatID) => CreateDataSample(formatID).GetPackageNamesAsArray();
        public string[] GetPackageNamesAsArray(FormatID formatID, Version formatVersion) => CreateDataSample(formatID, formatVersion).GetPackageNamesAsArray();

        /// <summary>
        /// Gets the channel names of a set of channel ids passed in array format.
        /// </summary>
        /// <param name="formatID">GMM FormatID for names required</param>
        /// <param name="channelIDs">Channel IDs</param>
        public string[] GetChannelNamesAsArray(FormatID formatID, params uint[] channelIDs) => CreateDataSample(formatID).GetChannelNamesAsArray(channelIDs);
        public string[] GetChannelNamesAsArray(FormatID formatID, Version formatVersion, params uint[] channelIDs) => CreateDataSample(formatID, formatVersion).GetChannelNamesAsArray(channelIDs);

        /// <summary>
        /// Gets the ChannelPackage names for given set of channel IDs in array format respectively
        /// </summary>
        /// <param name="formatID">GMM FormatID for names required</param>
        /// <param name="channelIDs">Channel IDs</param>
        public string[] GetPackageNamesAsArray(FormatID formatID, params uint[] channelIDs) => CreateDataSample(formatID).GetPackageNamesAsArray(channelIDs);
        public string[] GetPackageNamesAsArray(FormatID formatID, Version formatVersion, params uint[] channelIDs) => CreateDataSample(formatID, formatVersion).GetPackageNamesAsArray(channelIDs);

        /// <summary>
        /// Gets the units available in ModularMeasurementSystem in array format
        /// </summary>
        /// <param name="formatID">GMM FormatID for names required</param>
        public Unit[] GetUnitsAsArray(FormatID formatID) => CreateDataSample(formatID).GetUnitsAsArray();
        public Unit[] GetUnitsAsArray(FormatID formatID, Version formatVersion) => CreateDataSample(formatID, formatVersion).GetUnitsAsArray();

        /// <summary>
        ///  Gets the units of set of channels/channel ids selected in array format
        /// </summary>
        /// <param name="formatID">GMM FormatID for names required</param>
        /// <param name="channelIDs">Channel IDs</param>
        public Unit[] GetUnitsAsArray(FormatID formatID, params uint[] channelIDs) => CreateDataSample(formatID).GetUnitsAsArray(channelIDs);
        public Unit[] GetUnitsAsArray(FormatID formatID, Version formatVersion, params uint[] channelIDs) => CreateDataSample(formatID, formatVersion).GetUnitsAsArray(channelIDs);

        /// <summary>
        /// Gets the units available in ModularMeasurementSystem  in array format
        /// </summary>
        /// <param name="formatID">GMM FormatID for names required</param>
        public string[] GetUnitNamesAsArray(FormatID formatID) => CreateDataSample(formatID).GetUnitNamesAsArray();
        public string[] GetUnitNamesAsArray(FormatID formatID, Version formatVersion) => CreateDataSample(formatID, formatVersion).GetUnitNamesAsArray();

        /// <summary>
        /// Gets the units of set of channels/channel ids listed in  in array format
        /// </summary>
        /// <param name="formatID">GMM FormatID for names required</param>
        /// <param name="channelIDs">Channel IDs</param>
        public string[] GetUnitNamesAsArray(FormatID formatID, params uint[] channelIDs) => CreateDataSample(formatID).GetUnitNamesAsArray(channelIDs);
        public string[] GetUnitNamesAsArray(FormatID formatID, Version formatVersion, params uint[] channelIDs) => CreateDataSample(formatID, formatVersion).GetUnitNamesAsArray(channelIDs);

        /// <summary>
        /// Gets the channel id from the channel name
        /// </summary>
        /// <param name="formatID">GMM FormatID for names required</param>
        /// <param name="channelName"></param>
        public uint GetChannelIDfromName(FormatID formatID, string channelName) => CreateDataSample(formatID).GetChannelIDfromName(channelName);
        public uint GetChannelIDfromName(FormatID formatID, Version formatVersion, string channelName) => CreateDataSample(formatID, formatVersion).GetChannelIDfromName(channelName);

        /// <summary>
        /// Returns the number of FormatCodes where the given channelID can be found from
        /// </summary>
        /// <param name="channelID"></param>
        /// <returns></returns>
        public List<FormatID> GetFormatIDs(uint channelID)
        {
            var result = new List<FormatID>();
            foreach (var item in AvailableFormatIDs)
            {
                try
                {
                    // A format whose sample cannot be created is skipped, so one failing format
                    // does not end the scan.
                    if (CreateDataSample(item).Contains(channelID))
                    {
                        result.Add(item);
                    }
                }
                catch // Suppress Errors as CreateDataSample and data's right now not complete/available
                {
                }
            }
            return result;
        }

        /// <summary>
        /// Checks whether the given ChannelID exists in the message format
        /// </summary>
        /// <param name="formatID"></param>
        /// <param name="channelID"></param>
        public bool Contains(FormatID formatID, uint channelID) => CreateDataSample(formatID).Contains(channelID);
        /// <summary>
        /// As an iterator, this creates the sample only when enumeration starts, so errors from
        /// CreateDataSample appear then rather than at the call. One sample serves all IDs.
        /// </summary>
        public IEnumerable<bool> Contains(FormatID formatID, params uint[] channelIDs)
        {
            var sample = CreateDataSample(formatID);
            foreach (var item in channelIDs)
            {
                yield return sample.Contains(item);
            }
        }

        public bool Contains(FormatID formatID, Version formatVersion, uint channelID) => CreateDataSample(formatID, formatVersion).Contains(channelID);
        /// <summary>
        /// Same deferred creation as above: the sample is built at first enumeration and reused for
        /// every ID.
        /// </summary>
        public IEnumerable<bool> Contains(FormatID formatID, Version formatVersion, params uint[] channelIDs)
        {
            var sample = CreateDataSample(formatID, formatVersion);
            foreach (var item in channelIDs)
            {
                yield return sample.Contains(item);
            }
        }

        /// <summary>
        /// Checks whether the given PackageID exists in the message format
        /// </summary>
        /// <param name="formatID"></param>
        /// <param name="packageID"></param>
        public bool ContainsPackage(FormatID formatID, uint packageID) => CreateDataSample(formatID).ContainsPackage(packageID);
        /// <summary>
        /// Same deferred creation: the sample is built at first enumeration and reused for every
        /// package ID.
        /// </summary>
        public IEnumerable<bool> ContainsPackage(FormatID formatID, params uint[] packageIDs)
        {
            var sample = CreateDataSample(formatID);
            foreach (var item in packageIDs)
            {
                yield return sample.ContainsPackage(item);
            }
        }

        public bool ContainsPackage(FormatID formatID, Version formatVersion, uint packageID) => CreateDataSample(formatID, formatVersion).ContainsPackage(packageID);
        /// <summary>
        /// Same deferred creation: the sample is built at first enumeration and reused for every
        /// package ID.
        /// </summary>
        public IEnumerable<bool> ContainsPackage(FormatID formatID, Version formatVersion, params uint[] packageIDs)
        {
            var sample = CreateDataSample(formatID, formatVersion);
            foreach (var item in packageIDs)
            {
                yield return sample.ContainsPackage(item);
            }
        }

        /// <summary>
        /// Returns the number of FormatCodes where the given channelID can be found from
        /// </summary>
        /// <param name="channelID"></param>
        /// <returns></returns>
        public FormatID[] GetFormatIDsAsArray(uint channelID) => GetFormatIDs(channelID).ToArray();

        /// <summary>
        /// This function takes a stream pointing towards the data, identifies the message format from its header
        /// and creates the matching ADMADataSample.
        /// <br> It does not require any type of FormatId to decode in initiliazed to the ADMADataSample.</br>
        /// </summary>
        /// <param name="rawData"></param>
        private ADMADataSample createFromStream(Stream rawData)
        {
            try
            {
                // Detection compares four bytes only. The chosen builder then parses the package
                // from the same stream.
                BasicDataPackageType packageType = identifyMessageFormat(rawData);

                ADMADataSample messageFormat;
                switch (packageType)
                {
                    case BasicDataPackageType.GBIN:
                        messageFormat = createGBINDataSample(rawData);
                        break;
                    case BasicDataPackageType.DeltaData:
                        messageFormat = createDeltaDataSample(rawData);
                        break;
                    case BasicDataPackageType.SteeringRobotTargetData:
                        messageFormat = createSteeringRobotTargetDataSample(rawData);
                        break;
                    case BasicDataPackageType.GRnD:
                        messageFormat = createGRnDDataSample(rawData);
                        break;
                    default:
                        messageFormat = null;
                        break;
                }
                return messageFormat;
            }
            catch (RawDataIncompleteException)
            {
                // RawDataIncompleteException reaches the caller without being logged.
                throw;
            }
            catch (DataFormatUnknownException eu)
            {
                // A known preamble with an unmapped version is logged at debug level and still
                // rethrown.
                MessageLogger.Log(string.Empty, $"Exception: {eu.Message}\r\nInner Exception: {eu.InnerException}", MessageType.Debug);
                throw;
            }
            catch (Exception ex)
            {
                // we need to inform the user that we could not detect by now that format so return null and continue
                // functioning.
                MessageLogger.Log(string.Empty, $"Exception: {ex.Message}\r\nInner Exception: {ex.InnerException}", MessageType.Debug);
                // Any other failure is logged and turned into null, which ends the loop in
                // CreateMultiDataSample.
                return null;
            }
        }

        /// <summary>
        /// Returns the first definition whose bytes match at the current position. A definition
        /// longer than the remaining bytes is skipped, so a short tail yields Unknown. The
        /// DeltaData and SteeringRobotTargetData preambles share their first three bytes and differ
        /// only in the fourth.
        /// </summary>
        private BasicDataPackageType identifyMessageFormat(Stream stream)
        {
            foreach (var item in _basicHeaderDefinitions)
            {
                int headerLength = item.Value.Length;
                if (stream.Length - stream.Position >= headerLength)
                {
                    byte[] headerBytes = new byte[headerLength];
                    if (stream.Read(headerBytes, 0, 0, headerLength, true) == headerLength)
                    {
                        if (headerBytes.SequenceEqual(item.Value))
                        {
                            return item.Key;
                        }
                    }
                }
            }
            return BasicDataPackageType.Unknown;
        }

        /// <summary>
        /// Variant for ReceivedData, in which the header and the raw data come from the same buffer
        /// instead of a stream.
        /// </summary>
        private ADMADataSample createGBINGRnDDataSample(ReceivedData revRawData)
        {
            // parse header
            ADMAHeader admaHeader = new ADMAHeader(revRawData);

            // we need to add here the Messageformat stuff as well
            var versions = messageFormats.GetAvailableVersions(admaHeader.FormatID);
            // The sample is cloned at the version EqualOrHighest picks from the database. The
            // version in the header is kept as FormatVersionExpected, so the two may differ.
            Version availableVersion = admaHeader.FormatVersion.EqualOrHighest(versions);

            // Header and Meta data informaiton
            ADMADataSample messageFormat = messageFormats.GetClonedMessageFormat(admaHeader.FormatID, availableVersion);
            messageFormat.FormatVersionExpected = admaHeader.FormatVersion;

            messageFormat.SerialNumber = admaHeader.SerialNumber;
            messageFormat.Alias = admaHeader.Alias;
            messageFormat.HeaderSizeInByte = admaHeader.HeaderSizeInByte;
            messageFormat.ADMAHeader = admaHeader;

            uint dataSizeInByte = admaHeader.DataSizeInByte;

            // A data size of 0 is accepted here only when header and database versions match.
            // Otherwise RawDataUnknownException is raised.
            if (dataSizeInByte == 0)
            {
                if (messageFormat.FormatVersionExpected.Equals(messageFormat.FormatVersionUsed))
                {
                    dataSizeInByte = messageFormat.DataSizeInByte;
                }
                // this actually should never happen as GData is created within the database
                else
                {
                    throw new RawDataUnknownException();
                }
            }
            else
            {
                messageFormat.DataSizeInByte = dataSizeInByte;
            }

            // The package size is header plus data, e.g. 32 + 200 = 232 bytes.
            messageFormat.PackageSizeInByte = messageFormat.HeaderSizeInByte + messageFormat.DataSizeInByte;

            // Raw data informaiton
            messageFormat.SetRawData(revRawData);

            // also the time information
            messageFormat.SampleTime = new Timestamp(messageFormat.GetChannel(ADMAnet.INS_Time_UTC.INS_Time_msec).Value, messageFormat.GetChannel(ADMAnet.INS_Time_UTC.INS_Time_Week).Value, messageFormat.GetChannel(ADMAnet.INS_Time_UTC.Leap_Seconds).Value);

            return messageFormat;
        }

        /// <summary>
        /// Builds a GBIN sample from a stream in this order: the header, then the database format
        /// at the matching version, then the whole package as raw data.
        /// </summary>
        private ADMADataSample createGBINDataSample(Stream rawData)
        {
            // parse header
            ADMAHeader admaHeader = new ADMAHeader(rawData);

            // we need to add here the Messageformat stuff as well
            var versions = messageFormats.GetAvailableVersions(admaHeader.FormatID);
            Version availableVersion = admaHeader.FormatVersion.EqualOrHighest(versions);

            // Header and Meta data informaiton
            ADMADataSample messageFormat = messageFormats.GetClonedMessageFormat(admaHeader.FormatID, availableVersion);
            messageFormat.FormatVersionExpected = admaHeader.FormatVersion;

            messageFormat.SerialNumber = admaHeader.SerialNumber;
            messageFormat.Alias = admaHeader.Alias;
            messageFormat.HeaderSizeInByte = admaHeader.HeaderSizeInByte;
            messageFormat.ADMAHeader = admaHeader;

            uint dataSizeInByte = admaHeader.DataSizeInByte;

            // a data length of 0 in the header means the data size from the database is used
            if (dataSizeInByte == 0)
            {
                // Unlike the ReceivedData variant, the database size is taken here even when
                // header and database versions differ.
                dataSizeInByte = messageFormat.DataSizeInByte;
            }
            else
            {
                messageFormat.DataSizeInByte = dataSizeInByte;
            }
            messageFormat.PackageSizeInByte = messageFormat.HeaderSizeInByte + messageFormat.DataSizeInByte;

            // Raw data informaiton
            var totalExpectedSize = messageFormat.PackageSizeInByte;
            var dataBuffer = new byte[totalExpectedSize];
            // The read starts at the current position and takes PackageSizeInByte bytes, header
            // included. A short read raises RawDataIncompleteException, which createFromStream
            // rethrows.
            if (rawData.Read(dataBuffer, 0, (int)messageFormat.PackageSizeInByte) != messageFormat.PackageSizeInByte)
            {
                throw new RawDataIncompleteException(messageFormat.PackageSizeInByte);
            }

            // Raw data must be set before SampleTime, because the time channels are read from it.
            messageFormat.SetRawData(new ReceivedData(dataBuffer));

            // also the time information
            messageFormat.SampleTime = new Timestamp(messageFormat.GetChannel(ADMAnet.INS_Time_UTC.INS_Time_msec).Value, messageFormat.GetChannel(ADMAnet.INS_Time_UTC.INS_Time_Week).Value, messageFormat.GetChannel(ADMAnet.INS_Time_UTC.Leap_Seconds).Value);

            return messageFormat;
        }

        /// <summary>
        /// This will be temparory solution for GData Debugging Purposes
        /// As format G will no longer be used at least by W-RDC and ADMA in near future to simply decode such
        /// unknown format as if it contains original basic data package header which is no longer required for GData, we need to 
        /// a temprorary solution for it.
        /// Will return ADMADataSample with it having one ADMAMessageData format.
        /// Reference css issue: #14332#fs15366
        /// </summary>
        /// <param name="rawData"></param>
        /// <returns></returns>
        private ADMADataSample createGRnDDataSample(Stream rawData)
        {
            // First read the header.
            var admaHeader = new ADMAHeader(rawData);
            // The layout assumed here is the header, a UINT32 count, a FLOAT count, then the
            // UINT32 values and then the FLOAT values, four bytes each. For example, a header of
            // 32 bytes with 2 UINTs and 3 FLOATs puts the UINTs at 40 and 44 and the FLOATs at 48,
            // 52 and 56, giving a 60-byte package.
            var channelCollection = new ChannelCollection();
            // For now assume that from the index 4, 4 bytes represent UINT32 and from the next 4 FLOAt.
            var headerSize = (int)admaHeader.HeaderSizeInByte;

            // Count of UINT
            var intArrayBuffer = new byte[4];
            rawData.Read(intArrayBuffer, 0, headerSize, 4, true);
            // BitConverter reads in the host's byte order, and the count is cast to int.
            var NrOfUints = (int)BitConverter.ToUInt32(intArrayBuffer);

            // Count of FLOAT
            var floatArrayBuffer = new byte[4];
            rawData.Read(floatArrayBuffer, 0, headerSize + 4, 4, true);
            var NrOfFloats = (int)BitConverter.ToUInt32(floatArrayBuffer);

            var channelStartPointer = headerSize + 4 + 4;

            // just create channels for this now
            // first Unsigned
            for (int i = 0; i < NrOfUints; i++)
            {
                // UINT channels get IDs from 99000 upward and FLOAT channels from 99500 upward, so
                // the two ranges stay apart for up to 500 UINT channels.
                channelCollection.AddChannel(new ChannelNumeric(
                        $"DebugUINT32_{i}",
                        (uint)(99000 + i),
                        0,// UNKNOWN
                        DataType.UINT,
                        1,
                        1,
                        "DebugUINT32",
                        0,
                        uint.MaxValue,
                        1,
                        Unit.none,
                        (uint)(channelStartPointer + i * 4),
                        0,// UNKNOWN
                        32));
            }

            for (int i = 0; i < NrOfFloats; i++)
            {
                channelCollection.AddChannel(new ChannelNumeric(
                        $"DebugFLOAT_{i}",
                        (uint)(99500 + i),
                        0,// UNKNOWN
                        DataType.IEEEFloat,
                        1,
                        1,
                        "DebugFLOAT",
                        decimal.MinValue,
                        decimal.MaxValue,
                        1,
                        Unit.none,
                        (uint)(channelStartPointer + (NrOfUints * 4) + (i * 4)),
                        0,// UNKNOWN
                        32));
            }


            // determine package size
            var pkgSize = headerSize + 8 + NrOfUints * 4 + NrOfFloats * 4;

            var buffer = new byte[pkgSize];
            // The buffer spans the header, both counts and all values, matching the offsets given
            // to the channels above.
            if (rawData.Read(buffer, 0, pkgSize) != pkgSize)
            {
                throw new RawDataIncompleteException((uint)pkgSize);
            }

            // prepare the ADMAData sample
            ADMADataSample sample = new ADMADataSample(new MessageFormatHeaderDefinition()
            {
                SelreBexID = admaHeader.SelreBexID,
                FormatID = admaHeader.FormatID,
                FormatVersion = admaHeader.FormatVersion,
                HeaderSizeInByte = admaHeader.HeaderSizeInByte,
                DataSizeInByte = (uint)pkgSize - admaHeader.HeaderSizeInByte,
                FormatName = $"{admaHeader.FormatID}"
            }, channelCollection);
            sample.ADMAHeader = admaHeader;
            sample.FormatVersionExpected = admaHeader.FormatVersion;
            // The data size is the package size minus the header, e.g. 60 - 32 = 28. No database
            // format is used here, so the channels built above define the layout.
            sample.PackageSizeInByte = (uint)pkgSize;

            // mode data
            sample.SetRawData(new ReceivedData(buffer));

            return sample;
        }


        /// <summary>
        /// Delta Message never includes a Versioning start, thats why the implementation is different from GBIN
        /// and GGaBe.
        /// </summary>
        /// <param name="revRawData"></param>
        private ADMADataSample createDeltaDataSample(ReceivedData revRawData)
        {
            // The version bytes are located through the memory offset in the first four bytes,
            // since this package has no version header.
            var index = indexCodeVersion(4000, generateMemoryOffset(revRawData));
            // Of the four bytes at index, index+2 becomes major, index+3 minor, index build and
            // index+1 revision.
            Version receivedVersion = new System.Version(revRawData.ReceivedBytes[index + 2], revRawData.ReceivedBytes[index + 3], revRawData.ReceivedBytes[index], revRawData.ReceivedBytes[index + 1]);

            ADMADataSample sample = messageFormats.GetClonedMessageFormat(FormatID.AddOnDelta, receivedVersion);
            sample.SetRawData(revRawData);
            sample.Alias = string.Empty;
            sample.FormatVersionExpected = receivedVersion;
            sample.PackageSizeInByte = sample.HeaderSizeInByte + sample.DataSizeInByte;
            return sample;
        }

        /// <summary>
        /// Delta packages carry no version header. The version byte is located from the memory
        /// offset, and the sample keeps serial number 0 and gets an empty alias.
        /// </summary>
        private ADMADataSample createDeltaDataSample(Stream rawData)
        {
            // The version information is nested within the delta message, so it is read here from the stream.
            var index = indexCodeVersion(4000, generateMemoryOffset(rawData));

            byte[] verArr = new byte[4];

            // Only byte 2 of these four is used for the version.
            if (rawData.Read(verArr, 0, index, 4, true) != 4)
            {
                throw new RawDataIncompleteException();
            }


            // Single-digit values are scaled by ten so that both forms map onto major.minor: 2
            // becomes 20 and gives 2.0, while 23 gives 2.3.
            int nativePackageVersion = verArr[2];
            if (nativePackageVersion < 10)
            {
                nativePackageVersion *= 10;
            }
            int major = nativePackageVersion / 10;
            int minor = nativePackageVersion % 10;

            var versionUsed = new System.Version(major, minor, 0, 0);

            // PackageSizeInByte comes from the database format, not from the stream.
            ADMADataSample sample = messageFormats.GetClonedMessageFormat(FormatID.AddOnDelta, versionUsed);
            sample.PackageSizeInByte = sample.HeaderSizeInByte + sample.DataSizeInByte;

            // The whole package is read into a buffer and handed over as ReceivedData.
            var data = new byte[sample.PackageSizeInByte];
            var totalLength = rawData.Read(data, 0, (int)sample.PackageSizeInByte);
            if (totalLength != sample.PackageSizeInByte)
            {
                throw new RawDataIncompleteException(sample.PackageSizeInByte);
            }

            sample.SetRawData(new ReceivedData(data));

            sample.Alias = string.Empty;
            sample.FormatVersionExpected = versionUsed;
            // SampleTime comes from the Delta_Time channel, so raw data must be set before it.
            sample.SampleTime = new Timestamp(sample.GetChannel(AddOnDelta.Delta_Time_ForwardVel.Delta_Time).Value);
            return sample;
        }

        /// <summary>
        /// Variant for ReceivedData. It maps the version nibble the same way as
        /// createSteeringRobotTargetDataSample but always uses TargetData.
        /// </summary>
        private ADMADataSample createTargetDataSample(ReceivedData revRawData)
        {
            Version receivedVersion = null;
            var index = indexCodeVersion(3991, generateMemoryOffset(revRawData));

            // Only the low four bits count, e.g. 0x24 gives 4 and so version 7.0.0.0.
            uint nativePackageVersion = (uint)(revRawData.ReceivedBytes[index] & 0x000F);

            switch (nativePackageVersion)
            {
                case 3:
                    receivedVersion = new Version(6, 0, 0, 0);
                    break;
                case 4:
                    receivedVersion = new Version(7, 0, 0, 0);
                    break;
                default:
                    // Other values raise DataFormatUnknownException, which createFromStream logs
                    // and rethrows.
                    throw new DataFormatUnknownException($"Data Format {FormatID.TargetData} available. Data Format Version not available.");
            }

            ADMADataSample sample = messageFormats.GetClonedMessageFormat(FormatID.TargetData, receivedVersion);
            sample.SetRawData(revRawData);
            sample.SerialNumber = (uint)sample.GetChannel(TargetData.ADMA_SN_and_Motion_Pack_Type.ADMA_SN).Value;
            sample.Alias = string.Empty;
            sample.FormatVersionExpected = receivedVersion;
            sample.PackageSizeInByte = sample.HeaderSizeInByte + sample.DataSizeInByte;
            sample.SampleTime = new Timestamp(sample.GetChannel(TargetData.Time.GNSS_Time).Value);
            return sample;
        }

        /// <summary>
        /// Target data and steering robot data share one preamble, so PreferredFormatID alone
        /// decides which database format is used.
        /// </summary>
        private ADMADataSample createSteeringRobotTargetDataSample(Stream rawData)
        {
            Version receivedVersion = null;
            var index = indexCodeVersion(3991, generateMemoryOffset(rawData));


            byte[] intArrayBuffer = new byte[1];

            if (rawData.Read(intArrayBuffer, 0, index, 1, true) != 1)
            {
                throw new RawDataIncompleteException();
            }
            uint nativePackageVersion = (uint)(intArrayBuffer[0] & 0x000F);

            switch (nativePackageVersion)
            {
                case 3:
                    receivedVersion = new Version(6, 0, 0, 0);
                    break;
                case 4:
                    receivedVersion = new Version(7, 0, 0, 0);
                    break;
                default:
                    throw new DataFormatUnknownException($"Data Format {FormatID.TargetData} available. Data Format Version not available.");
            }

            ADMADataSample sample = null;
            if (_preferredFormatID == FormatID.SRData)
            {
                sample = messageFormats.GetClonedMessageFormat(FormatID.SRData, receivedVersion);
            }
            else
            {
                sample = messageFormats.GetClonedMessageFormat(FormatID.TargetData, receivedVersion);
            }

            sample.PackageSizeInByte = sample.HeaderSizeInByte + sample.DataSizeInByte;

            // The whole package is read into a buffer and handed over as ReceivedData.
            var data = new byte[sample.PackageSizeInByte];
            var totalLength = rawData.Read(data, 0, (int)sample.PackageSizeInByte);
            if (totalLength != sample.PackageSizeInByte)
            {
                throw new RawDataIncompleteException(sample.PackageSizeInByte);
            }

            sample.SetRawData(new ReceivedData(data));


            // Channels 7031 and 7024 are read only after SetRawData, because their values come
            // from the raw bytes.
            sample.SerialNumber = (uint)sample.GetChannel(7031).Value;
            sample.Alias = string.Empty;
            sample.FormatVersionExpected = receivedVersion;
            sample.SampleTime = new Timestamp(sample.GetChannel(7024).Value);
            return sample;
        }

        /// <summary>
        /// The bytes are copied with ToArray, and only the first four are used.
        /// </summary>
        private ushort generateMemoryOffset(ReceivedData revRawData) => generateMemoryOffset(revRawData.ReceivedBytes.ToArray());
        /// <summary>
        /// Reads the first four bytes and rewinds by the count actually read, so the position is
        /// restored even when the exception follows. The stream must support setting Position.
        /// </summary>
        private ushort generateMemoryOffset(Stream rawData)
        {
            // reads the first 4 bytes and moves the stream position back to where it was.
            var data = new byte[4];
            var length = rawData.Read(data, 0, 4);
            rawData.Position = rawData.Position - length;
            if (length != 4)
            {
                throw new RawDataIncompleteException();
            }
            return generateMemoryOffset(data);
        }
        /// <summary>
        /// Takes bytes 2 and 3 as a big-endian value and divides it by four with truncation, e.g.
        /// 0x0F, 0xA0 gives 4000 and then 1000.
        /// </summary>
        private ushort generateMemoryOffset(byte[] data) => (ushort)(((ushort)((data[2] << 8) + (data[3])) / 4));
        /// <summary>
        /// The difference is counted in four-byte units plus eight bytes, e.g. address 4000 and
        /// offset 3990 give (4000 - 3990) * 4 + 8 = 48.
        /// </summary>
        private int indexCodeVersion(ushort memoryAdressCodeVersion, ushort offsetMemory) => (memoryAdressCodeVersion - offsetMemory) * 4 + 8;
    }
}
