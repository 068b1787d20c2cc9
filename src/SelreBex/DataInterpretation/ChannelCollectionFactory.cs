/*
 * Builds a ChannelCollection from an XML data definition: each element child of the given node is
 * a package, and each of its Channel children becomes a ChannelBool or a ChannelNumeric depending
 * on its DataType text. Channels are added to the collection as they are parsed, and each package
 * is added after its channels, carrying their IDs in document order. Any missing attribute or
 * element, unparsable number, unknown unit or duplicate ID stops the whole build; the partial
 * collection is dropped, and an XmlDefinitionInvalidException reaches the caller.
 */
using System.Globalization;
using System.Xml;

namespace SelreBex.DataInterpretation;

public class ChannelCollectionFactory
{
    private static ChannelCollectionFactory _instance;
    /// <summary>
    /// The instance is created on first access with ??=, and there is no locking around that
    /// creation.
    /// </summary>
    public static ChannelCollectionFactory Instance => _instance ??= new ChannelCollectionFactory();

    /// <summary>
    /// Maps the exact text of a Unit element to a Unit. Lookups are case-sensitive, so text that is
    /// not listed, such as "M" or " m", raises KeyNotFoundException, which turns into
    /// XmlDefinitionInvalidException. Both "m/s²" and "m/s2" map to the same unit.
    /// </summary>
    private readonly Dictionary<string, Unit> _unitMap = new()
    {
        { "1/m", Unit.InvMeter },
        { "m-1", Unit.InvMeter },
        { "m", Unit.Meter },
        { "m/s", Unit.MeterPerSec },
        { "m/s²", Unit.MeterPerSec2 },
        { "m/s2", Unit.MeterPerSec2 },
        { "°", Unit.Deg },
        { "deg", Unit.Deg },
        { "°/s", Unit.DegPerSec },
        { "°/s2", Unit.DegPerSec2 },
        { "°C", Unit.DegCelcius },
        { "s", Unit.Sec },
        { "ms", Unit.mSec },
        { "µs", Unit.uSec },
        { "g", Unit.g },
        { "mBar", Unit.mBar },
        { "%", Unit.PerCent },
        { "week", Unit.Week },
        { "Ta", Unit.Ta },
        { "V", Unit.Volt },
        { "", Unit.none }
    };

    private ChannelCollectionFactory()
    {
    }

    public ChannelCollection CreateChannelCollectionfromXML(XmlNode dataSpecification)
    {
        try
        {
            ChannelCollection unverifiedChannelCollection = new ChannelCollection();
            foreach (XmlNode packageNode in dataSpecification.ChildNodes)
            {
                ArgumentNullException.ThrowIfNull(packageNode, nameof(packageNode));
                if (packageNode.NodeType != XmlNodeType.Element)
                {
                    continue;
                }

                // PackageID is required even on packages that are then skipped, and uint.Parse
                // rejects negative or non-numeric text.
                string packageIDPreCheck = packageNode.Attributes?.GetNamedItem("PackageID")?.Value ??
                                           throw new ArgumentException("PackageID");
                uint packageID = uint.Parse(packageIDPreCheck);

                // Check passed, continue creating packages
                if (packageID != 0)
                {
                    // Only reached for a nonzero PackageID: a package with ID 0 is skipped along
                    // with all its channels, which are neither parsed nor checked.
                    string packageName = packageNode.Attributes?.GetNamedItem("Name")?.Value ??
                                            throw new ArgumentException("Name");
                    string packageDescription = packageNode?.SelectSingleNode("Description")?.InnerText ??
                                                throw new ArgumentException("Description");

                    List<Channel> packageChannels = new List<Channel>();

                    // Declared outside the loop and reassigned for each channel; each switch
                    // branch either assigns it or throws, so no null is ever added.
                    Channel? channel = null;
                    foreach (XmlNode channelNode in packageNode.ChildNodes)
                    {

                        // Children with any other name, such as the package's Description, are
                        // ignored.
                        if (channelNode.Name != "Channel")
                        {
                            continue;
                        }

                        string channelName = channelNode.Attributes?.GetNamedItem("Name")?.Value ??
                                             throw new ArgumentException("Name");
                        uint channelID =
                            uint.Parse(channelNode.Attributes?.GetNamedItem("ChannelID")?.Value ??
                                       throw new ArgumentException("ChannelID"));
                        string channelDescription = channelNode?.SelectSingleNode("Description")?.InnerText ??
                                                    throw new ArgumentException("Description");
                        uint decimalPlaces =
                            Convert.ToUInt32(channelNode?.SelectSingleNode("DecimalPlaces")?.InnerText ??
                                             throw new ArgumentException("DecimalPlaces"));
                        uint preDecimalPlaces =
                            Convert.ToUInt32(channelNode?.SelectSingleNode("PreDecimalPlaces")?.InnerText ??
                                             throw new ArgumentException("PreDecimalPlaces"));
                        // Enum.Parse is case-sensitive here, so the text must match a DataType
                        // member name exactly or be a numeric string.
                        DataType dataType =
                            (DataType)Enum.Parse(typeof(DataType),
                                channelNode?.SelectSingleNode("DataType")?.InnerText ??
                                throw new ArgumentException("DataType"));

                        switch (dataType)
                        {
                            // BOOL channels need ByteOffset and BitOffset but no Min, Max, Scale,
                            // LengthBits or Unit elements.
                            case DataType.BOOL:


                                uint byteOffset =
                                    Convert.ToUInt32(channelNode?.SelectSingleNode("ByteOffset")?.InnerText ??
                                                     throw new ArgumentException("ByteOffset"));
                                uint bitOffset =
                                    Convert.ToUInt32(channelNode?.SelectSingleNode("BitOffset")?.InnerText ??
                                                     throw new ArgumentException("BitOffset"));
                                channel = new ChannelBool(channelName, channelID, packageID, decimalPlaces,
                                    preDecimalPlaces, channelDescription, byteOffset, bitOffset);

                                break;

                            case DataType.INT:
                            case DataType.UINT:
                            case DataType.IEEEFloat:
                            case DataType.DOUBLE:

                                // Min, Max and Scale are parsed with the invariant culture, so '.'
                                // is the decimal separator whatever the machine's culture.
                                decimal min = Convert.ToDecimal(channelNode?.SelectSingleNode("Min")?.InnerText ??
                                                                throw new ArgumentException("Min"),
                                    CultureInfo.InvariantCulture);
                                decimal max = Convert.ToDecimal(channelNode?.SelectSingleNode("Max")?.InnerText ??
                                                                throw new ArgumentException("Max"),
                                    CultureInfo.InvariantCulture);
                                decimal scale = Convert.ToDecimal(channelNode?.SelectSingleNode("Scale")?.InnerText ??
                                                                  throw new ArgumentException("Scale"),
                                    CultureInfo.InvariantCulture);
                                // byteOffset and bitOffset reuse the variables declared in the
                                // BOOL case, because all sections of a C# switch share one scope.
                                byteOffset =
                                    Convert.ToUInt32(channelNode?.SelectSingleNode("ByteOffset")?.InnerText ??
                                                     throw new ArgumentException("ByteOffset"));
                                bitOffset =
                                    Convert.ToUInt32(channelNode?.SelectSingleNode("BitOffset")?.InnerText ??
                                                     throw new ArgumentException("BitOffset"));
                                uint bitLength =
                                    Convert.ToUInt32(channelNode?.SelectSingleNode("LengthBits")?.InnerText ??
                                                     throw new ArgumentException("LengthBits"));

                                // The Unit element is required here and must match a _unitMap key
                                // exactly.
                                channel = new ChannelNumeric(channelName, channelID, packageID, dataType, decimalPlaces,
                                    preDecimalPlaces, channelDescription, min, max, scale,
                                    _unitMap[
                                        channelNode?.SelectSingleNode("Unit")?.InnerText ??
                                        throw new ArgumentException("Unit")],
                                    byteOffset,
                                    bitOffset, bitLength);
                                break;

                            default:
                                // Any other DataType, GSFloat among them, ends the build with this
                                // message.
                                throw new XmlDefinitionInvalidException("<DataType> invalid");
                        }

                        packageChannels.Add(channel);
                        // A duplicate channel ID throws here, even across packages, and passes
                        // unchanged through the first catch.
                        unverifiedChannelCollection.AddChannel(channel);
                    }

                    // The package's ID list is taken from the channels just parsed, so a package
                    // with no Channel children gets an empty list.
                    ChannelPackage package = new ChannelPackage(packageName, packageID, packageDescription,
                        packageChannels.Select(o => o.ChannelID).ToList());
                    unverifiedChannelCollection.AddPackage(package);
                }
            }

            return unverifiedChannelCollection;
        }
        catch (XmlDefinitionInvalidException)
        {
            // Definition errors that already carry a message, from the default case or from
            // duplicate IDs, are rethrown as they are.
            throw;
        }
        catch (Exception)
        {
            // Everything else, including the ArgumentException that names the missing item,
            // becomes a parameterless XmlDefinitionInvalidException.
            throw new XmlDefinitionInvalidException();
        }
    }
}
