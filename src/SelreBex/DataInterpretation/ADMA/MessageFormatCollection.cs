/*
 * Loads ADMA message format definitions from XML and keeps one ADMADataSample per format ID and
 * version. It reads embedded resources of the executing assembly first, then *.xml files in an
 * XMLDefinitions folder under the application base directory. Each definition is parsed into a
 * header and a channel collection; a definition that fails to parse, or clashes with an existing
 * internal one, is skipped. External files may replace an internal definition of the same format
 * and version, so they are loaded second. Lookups throw DataFormatUnknownException for unknown
 * formats or versions and hand out DeepClone results instead of the stored samples.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;

namespace SelreBex.DataInterpretation.ADMA
{
    internal class MessageFormatCollection
    {
        /// <summary>
        /// Format ID to version to sample; a format key is only ever added together with its first
        /// version, so no format has an empty version map.
        /// </summary>
        private Dictionary<FormatID, Dictionary<Version, ADMADataSample>> _measurementDataDefinitions = new();
        /// <summary>
        /// Exposes the live key collection of the definitions map.
        /// </summary>
        public IEnumerable<FormatID> AvailableMessageFormats
        {
            get
            {
                return _measurementDataDefinitions.Keys;
            }
        }
        public MessageFormatCollection()
        {
            // Failures inside a single definition are swallowed by the loaders. Anything that
            // escapes them, such as an I/O error listing the folder or a missing resource stream,
            // surfaces here as XmlDefinitionInvalidException, and that exception type itself
            // passes through unchanged.
            try
            {
                loadInternalDefinitions();
                loadExternalDefinitions();
            }
            catch (XmlDefinitionInvalidException)
            {
                throw;
            }
            catch
            {
                throw new XmlDefinitionInvalidException();
            }
        }

        public bool ContainsDataFormat(FormatID formatID)
        {
            return _measurementDataDefinitions.ContainsKey(formatID);
        }

        /// <summary>
        /// Returns a new list of the versions held for the format, with no ordering applied.
        /// </summary>
        public List<Version> GetAvailableVersions(FormatID formatID)
        {
            if (!AvailableMessageFormats.Contains(formatID))
            {
                throw new DataFormatUnknownException($"Data Format {formatID} not available.");
            }
            return _measurementDataDefinitions[formatID].Keys.ToList();
        }

        /// <summary>
        /// Checks the format first, then the version, so the exception message tells which of the
        /// two is missing.
        /// </summary>
        public ADMADataSample GetClonedMessageFormat(FormatID formatID, Version formatVersion)
        {
            if (!AvailableMessageFormats.Contains(formatID))
            {
                throw new DataFormatUnknownException($"Data Format {formatID} not available.");
            }

            if (!_measurementDataDefinitions[formatID].Keys.Contains(formatVersion))
            {
                throw new DataFormatUnknownException($"Data Format {formatID} available. Data Format Version {formatVersion} not available.");
            }
            return (ADMADataSample)_measurementDataDefinitions[formatID][formatVersion].DeepClone();
        }

        private void loadInternalDefinitions()
        {
            // Selects embedded resources whose names contain the XMLResources path segment.
            IEnumerable<string> definitionResourceNames = Assembly.GetExecutingAssembly().GetManifestResourceNames().Where(
                delegate (string resourceName)
                {
                    return resourceName.Contains("DataInterpretation.ADMA.XMLResources");
                });

            foreach (string resourceName in definitionResourceNames)
            {
                // A null stream throws outside the try below, so it is not swallowed and ends the
                // whole load through the constructor.
                Stream stream = Assembly.GetExecutingAssembly()?.GetManifestResourceStream(resourceName) ?? throw new ArgumentNullException(resourceName);
                using StreamReader sr = new(stream);
                try
                {
                    // Internal sources never overwrite, so a second internal definition for the
                    // same format and version throws here and is ignored, leaving the first one
                    // loaded.
                    loadDefinition(sr.ReadToEnd(), DefinitionSource.Internal);
                }
                catch (Exception)
                {
                    //dont care. just take all what works
                }
            }
        }

        private void loadExternalDefinitions()
        {
            // A missing folder, or one with no xml files, simply means there are no external
            // definitions.
            DirectoryInfo directoryInfo = new(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "XMLDefinitions"));
            if (!directoryInfo.Exists)
            {
                return;
            }
            FileInfo[] externalDefinitions = directoryInfo.GetFiles("*.xml");
            if (externalDefinitions.Length == 0)
            {
                return;
            }
            IEnumerable<string> fileList = from m in externalDefinitions select m.FullName;
            foreach (string definitionFile in fileList)
            {
                try
                {
                    // External sources overwrite, so a file redefining an existing format and
                    // version replaces it; a file that fails to load is skipped.
                    loadDefinition(File.ReadAllText(definitionFile), DefinitionSource.External);
                }
                catch
                {
                    //dont care. just take all what works
                }
            }
        }

        private void loadDefinition(string xmlDefinition, DefinitionSource source)
        {
            try
            {
                XmlDocument document = new();
                document.LoadXml(xmlDefinition);
                // Expects a MessageFormatDefinition root element with FormatHeader and
                // MeasurementData children; if any of them is missing the definition is rejected.
                XmlNode xmlNode = document.SelectSingleNode("MessageFormatDefinition") ?? throw new XmlDefinitionInvalidException();
                MessageFormatHeaderDefinition header = createMessageFormatHeaderFromXML(xmlNode.SelectSingleNode("FormatHeader") ?? throw new XmlDefinitionInvalidException());
                ChannelCollection measurementDataCollection = ChannelCollectionFactory.Instance.CreateChannelCollectionfromXML(xmlNode.SelectSingleNode("MeasurementData") ?? throw new XmlDefinitionInvalidException());
                // Overwrite is allowed for every source other than Internal; a false result means
                // the format and version already exist and the existing one is kept.
                if (!addMeasurementDataDefinition(new ADMADataSample(header, measurementDataCollection), source != DefinitionSource.Internal))
                {
                    throw new XmlDefinitionInvalidException($"Measurement Data Definition FormatID: {header.FormatID} Format Version {header.FormatVersion} already exists.");
                }
            }
            catch (XmlDefinitionInvalidException)
            {
                throw;
            }
            catch
            {
                // Any other failure, e.g. malformed XML or a channel collection that cannot be
                // built, is reported as a plain XmlDefinitionInvalidException.
                throw new XmlDefinitionInvalidException();
            }
        }

        /// <summary>
        /// Returns true when the sample was added or replaced, and false when the version exists
        /// and overwrite is off or when any step throws.
        /// </summary>
        private bool addMeasurementDataDefinition(ADMADataSample dataSampleDefinition, bool overwriteExistingDefinition)
        {
            try
            {
                if (!_measurementDataDefinitions.ContainsKey(dataSampleDefinition.FormatID))
                {
                    _measurementDataDefinitions.Add(dataSampleDefinition.FormatID, new Dictionary<Version, ADMADataSample>() { { dataSampleDefinition.FormatVersionUsed, dataSampleDefinition } });
                    return true;
                }
                else
                {
                    if (!_measurementDataDefinitions[dataSampleDefinition.FormatID].ContainsKey(dataSampleDefinition.FormatVersionUsed))
                    {
                        _measurementDataDefinitions[dataSampleDefinition.FormatID].Add(dataSampleDefinition.FormatVersionUsed, dataSampleDefinition);
                        return true;
                    }
                    else
                    {
                        if (overwriteExistingDefinition)
                        {
                            // Replacement is done as remove then add under the same version key.
                            _measurementDataDefinitions[dataSampleDefinition.FormatID].Remove(dataSampleDefinition.FormatVersionUsed);
                            _measurementDataDefinitions[dataSampleDefinition.FormatID].Add(dataSampleDefinition.FormatVersionUsed, dataSampleDefinition);
                            return true;
                        }
                    }
                }
                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private MessageFormatHeaderDefinition createMessageFormatHeaderFromXML(XmlNode headerDefinition)
        {
            MessageFormatHeaderDefinition result = null;
            try
            {
                // Enum.Parse accepts either the member name or its numeric text for SelreBexID.
                MessageTypeID selreBexID = (MessageTypeID)Enum.Parse(typeof(MessageTypeID), headerDefinition.SelectSingleNode("SelreBexID").InnerText);
                // FormatID is written in hex: the text is parsed base 16 and the decimal string of
                // that number goes to Enum.Parse, e.g. "1A" becomes 26.
                FormatID formatID = (FormatID)Enum.Parse(typeof(FormatID), Convert.ToInt32(headerDefinition.SelectSingleNode("FormatID").InnerText, 16).ToString());
                Version formatVersion = new Version(headerDefinition.SelectSingleNode("FormatVersion").InnerText).FillWithZeros();
                string formatName = headerDefinition.SelectSingleNode("FormatName").InnerText;
                // Header and data sizes are plain decimal unsigned integers.
                uint headerSizeInByte = Convert.ToUInt32(headerDefinition.SelectSingleNode("HeaderSize").InnerText);
                uint dataSizeInByte = Convert.ToUInt32(headerDefinition.SelectSingleNode("DataSize").InnerText);
                result = new()
                {
                    SelreBexID = selreBexID,
                    FormatID = formatID,
                    FormatVersion = formatVersion,
                    FormatName = formatName,
                    HeaderSizeInByte = headerSizeInByte,
                    DataSizeInByte = dataSizeInByte
                };
            }
            catch (Exception)
            {
                // A missing element gives a null node and an exception on InnerText; that and any
                // parse error become the same invalid-header exception.
                throw new XmlDefinitionInvalidException("Header definition is invalid");
            }
            return result;
        }
    }
}
