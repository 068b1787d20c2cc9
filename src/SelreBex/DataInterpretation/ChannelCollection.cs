/*
 * Holds every channel and package of one data definition, each in a dictionary keyed by its ID,
 * and answers lookups by ID, name and unit. SetRawData copies one received frame into a single
 * array that all channels share, after which the value getters let each channel decode its own
 * slice. Getters that take ID lists skip unknown IDs, so their results can be shorter than the
 * input, and the overloads without arguments follow dictionary enumeration order. Header, unit and
 * value strings built from the same ID list therefore line up field by field.
 */
using System.Globalization;
using System.Text;

namespace SelreBex.DataInterpretation;

public class ChannelCollection : ICloneable
{
    /// <summary>
    /// Maps channel ID to channel; IDs must be unique across all packages, not only within one
    /// package.
    /// </summary>
    private readonly Dictionary<uint, Channel> _channels = new();
    private readonly Dictionary<uint, ChannelPackage> _channelPackages = new();

    public ChannelCollection()
    {
    }

    public void AddChannel(Channel channel)
    {
        // A repeated channel ID is rejected rather than overwriting the earlier channel; the
        // factory lets this exception pass through unchanged.
        if (!_channels.TryAdd(channel.ChannelID, channel))
        {
            throw new XmlDefinitionInvalidException(message: $"Channel ID {channel.ChannelID} is already in use. Associated Channel Name: {channel.Name}");
        }
    }

    public void AddPackage(ChannelPackage package)
    {
        if (!_channelPackages.TryAdd(package.PackageID, package))
        {
            throw new XmlDefinitionInvalidException(message: $"Pakage ID {package.PackageID} is already in use. Associated Pakage Name: {package.Name}");
        }
    }

    internal void SetRawData(ReceivedData data)
    {
        try
        {
            // The bytes are copied once, and the same array reference is handed to every channel.
            byte[] dataByte = new byte[data.ReceivedBytes.Count];
            data.ReceivedBytes.CopyTo(dataByte, 0);
            foreach (Channel channel in _channels.Values)
            {
                channel.SetRawData(dataByte);
            }
        }
        catch
        {
            // Any failure during the copy or the distribution is reported as
            // RawDataInvalidException, without the original exception attached.
            throw new RawDataInvalidException();
        }
    }

    public Dictionary<uint, string> GetChannelIDsNames()
    {
        // Add cannot meet a duplicate here because the keys come straight from the _channels keys.
        Dictionary<uint, string> channelIDsNames = new Dictionary<uint, string>();
        foreach (Channel channel in _channels.Values)
        {
            channelIDsNames.Add(channel.ChannelID, channel.Name);
        }

        return channelIDsNames;
    }

    public Dictionary<uint, string> GetPackageIDsNames()
    {
        Dictionary<uint, string> packageIDsNames = new Dictionary<uint, string>();
        foreach (ChannelPackage package in _channelPackages.Values)
        {
            packageIDsNames.Add(package.PackageID, package.Name);
        }

        return packageIDsNames;
    }

    /// <summary>
    /// The IDs are snapshotted into a new list, so later AddChannel calls don't change an
    /// enumeration already handed out.
    /// </summary>
    public IEnumerable<uint> GetChannelIDs() => GetChannelIDsNames().Keys.ToList().AsEnumerable();
    public IEnumerable<uint> GetPackageIDs() => _channelPackages.Keys.ToList().AsEnumerable();
    public IEnumerable<string> GetChannelNames() => GetChannelIDsNames().Values.ToList().AsEnumerable();
    public IEnumerable<string> GetPackageNames() => GetPackageIDsNames().Values.ToList().AsEnumerable();

    public IEnumerable<string> GetChannelNames(params uint[] channelIDs)
    {
        List<string> names = new List<string>();

        // GetChannels already drops unknown IDs, so a requested ID with no channel produces no
        // entry rather than an empty name.
        foreach (Channel? channel in GetChannels(channelIDs))
        {
            if (channel != null)
            {
                names.Add(channel.Name);
            }
        }

        return names.AsEnumerable();
    }

    public IEnumerable<string> GetPackageNames(params uint[] packageIDs)
    {
        List<string> names = new List<string>();

        foreach (ChannelPackage? package in GetPackages(packageIDs))
        {
            if (package != null)
            {
                names.Add(package.Name);
            }
        }

        return names.AsEnumerable();
    }

    public IEnumerable<Unit> GetUnits() => GetUnits(GetChannelIDs().ToArray());

    public IEnumerable<Unit> GetUnits(params uint[] channelIDs)
    {
        List<Unit> units = new List<Unit>();

        foreach (Channel? channel in GetChannels(channelIDs))
        {
            if (channel != null)
            {
                units.Add(channel.Unit);
            }
        }

        return units.AsEnumerable();
    }

    public IEnumerable<string> GetUnitNames() => GetUnitNames(GetChannelIDs().ToArray());

    public IEnumerable<string> GetUnitNames(params uint[] channelIDs)
    {
        List<string> unitNames = new List<string>();

        foreach (Channel? channel in GetChannels(channelIDs))
        {
            if (channel != null)
            {
                // A unit with no text form from UnitToolBox yields an empty string, so the list
                // keeps one entry per channel found.
                unitNames.Add(UnitToolBox.UnitToString(channel.Unit) ?? "");
            }
        }

        return unitNames.AsEnumerable();
    }

    public uint[] GetChannelIDsAsArray() => GetChannelIDsNames().Keys.ToArray();
    public uint[] GetPackageIDsAsArray() => GetPackageIDsNames().Keys.ToArray();
    public string[] GetChannelNamesAsArray() => GetChannelIDsNames().Values.ToArray();
    public string[] GetPackageNamesAsArray() => GetPackageIDsNames().Values.ToArray();
    public string[] GetChannelNamesAsArray(params uint[] channelIDs) => GetChannelNames(channelIDs).ToArray();
    public string[] GetPackageNamesAsArray(params uint[] packageIDs) => GetPackageNames(packageIDs).ToArray();
    public Unit[] GetUnitsAsArray() => GetUnits().ToArray();
    public Unit[] GetUnitsAsArray(params uint[] channelIDs) => GetUnits(channelIDs).ToArray();
    public string[] GetUnitNamesAsArray() => GetUnitNames().ToArray();
    public string[] GetUnitNamesAsArray(params uint[] channelIDs) => GetUnitNames(channelIDs).ToArray();

    public uint GetChannelIDfromName(string channelName)
    {
        KeyValuePair<uint, Channel> channel;
        try
        {
            // First throws when no channel has this name, and 0 is returned; with duplicate names
            // the first one in dictionary order wins.
            channel = _channels.First(p => p.Value.Name == channelName);
        }
        catch
        {
            return 0;
        }

        return channel.Key;
    }

    public IEnumerable<uint> GetChannelIDsFromPackageID(uint packageID)
    {
        if (_channelPackages.ContainsKey(packageID))
        {
            // Returns the package's own ID list in the order its channels appeared in the
            // definition; an unknown package ID gives null, unlike the empty results of the other
            // lookups.
            return _channelPackages[packageID].ChannelIDs;
        }

        return null;
    }

    public Channel? GetChannel(uint channelID)
    {
        if (_channels.ContainsKey(channelID))
        {
            return _channels[channelID];
        }

        return null;
    }

    public IEnumerable<Channel?> GetChannels(params uint[] channelIDs)
    {
        List<Channel?> returnList = new List<Channel?>();
        // Input order is kept and duplicate IDs are repeated; for example IDs {5, 99, 5} with 99
        // unknown return channel 5 twice.
        foreach (uint id in channelIDs)
        {
            Channel? channel = GetChannel(id);
            if (channel != null)
            {
                returnList.Add(channel);
            }
        }

        return returnList.AsEnumerable();
    }

    public IEnumerable<Channel> GetChannels() => _channels.Values.AsEnumerable();

    public ChannelPackage? GetPackage(uint packageID)
    {
        if (_channelPackages.ContainsKey(packageID))
        {
            return _channelPackages[packageID];
        }

        return null;
    }

    public IEnumerable<ChannelPackage?> GetPackages(params uint[] packageIDs)
    {
        List<ChannelPackage?> returnList = new List<ChannelPackage?>();
        foreach (uint id in packageIDs)
        {
            ChannelPackage? package = GetPackage(id);
            if (package != null)
            {
                returnList.Add(package);
            }
        }

        return returnList.AsEnumerable();
    }

    public IEnumerable<ChannelPackage> GetPackages() => _channelPackages.Values.AsEnumerable();

    public IEnumerable<decimal> GetValuesDecimal(params uint[] channelIDs)
    {
        List<decimal> values = new List<decimal>();
        foreach (uint id in channelIDs)
        {
            Channel? channel = GetChannel(id);
            if (channel != null)
            {
                // Value is computed lazily; a channel whose computation failed contributes
                // decimal.MinValue instead of being skipped.
                values.Add(channel.Value);
            }
        }

        return values.AsEnumerable();
    }

    public IEnumerable<decimal> GetValuesDecimal()
    {
        List<decimal> values = new List<decimal>();
        foreach (Channel? channel in GetChannels())
        {
            if (channel != null)
            {
                values.Add(channel.Value);
            }
        }

        return values.AsEnumerable();
    }

    public IEnumerable<double> GetValuesDouble(params uint[] channelIDs)
    {
        List<double> values = new List<double>();
        foreach (uint id in channelIDs)
        {
            Channel? channel = GetChannel(id);
            if (channel != null)
            {
                // decimal.MinValue converts to about -7.9E+28 as a double, so failed channels stay
                // visible in this list too.
                values.Add(Convert.ToDouble(channel.Value));
            }
        }

        return values.AsEnumerable();
    }

    public IEnumerable<double> GetValuesDouble()
    {
        List<double> values = new List<double>();
        foreach (Channel? channel in GetChannels())
        {
            if (channel != null)
            {
                values.Add(Convert.ToDouble(channel.Value));
            }
        }

        return values.AsEnumerable();
    }

    public string GetValuesString() => GetValuesString(GetChannelIDs().ToArray());

    public string GetValuesString(params uint[] channelIDs)
    {
        StringBuilder str = new StringBuilder(10_000);
        foreach (Channel? channel in GetChannels(channelIDs))
        {
            if (channel != null)
            {
                // Invariant culture keeps '.' as the decimal separator, and every field ends with
                // a comma, so values 1.5 and 2 give "1.5,2,".
                str.Append($"{channel.Value.ToString(CultureInfo.InvariantCulture)},");
            }
        }

        return str.ToString();
    }

    public bool Contains(uint channelID)
    {
        return _channels.ContainsKey(channelID);
    }

    public IEnumerable<bool> Contains(params uint[] channelIDs)
    {
        foreach (uint id in channelIDs)
        {
            // Evaluated lazily: the lookups run only as the result is enumerated, giving one bool
            // per input ID in input order.
            yield return Contains(id);
        }
    }

    public bool ContainsPackage(uint packageID)
    {
        return _channelPackages.ContainsKey(packageID);
    }

    public IEnumerable<bool> ContainsPackage(params uint[] packageIDs)
    {
        foreach (uint id in packageIDs)
        {
            yield return ContainsPackage(id);
        }
    }

    public ChannelType GetChannelType(uint channelID)
    {
        Channel? channel = GetChannel(channelID);
        if (channel != null)
        {
            return channel.ChannelType;
        }

        // Unknown IDs map to ChannelType.Unknown instead of throwing.
        return ChannelType.Unknown;
    }

    public IEnumerable<ChannelType> GetChannelType(params uint[] channelIDs)
    {
        foreach (uint id in channelIDs)
        {
            yield return GetChannelType(id);
        }
    }

    public string GetHeader() => GetHeader(GetChannelIDs().ToArray());

    public string GetHeader(params uint[] channelIDs)
    {
        StringBuilder sb = new StringBuilder(10_000);
        foreach (Channel? channel in GetChannels(channelIDs))
        {
            if (channel != null)
            {
                // Same ID filtering and trailing-comma format as GetValuesString, so header and
                // value lines built from one ID list match field for field.
                sb.Append($"{channel.Name},");
            }
        }

        return sb.ToString();
    }

    public string GetHeaderUnits() => GetHeaderUnits(GetChannelIDs().ToArray());

    public string GetHeaderUnits(params uint[] channelIDs)
    {
        StringBuilder sb = new StringBuilder(10000);
        foreach (Channel? channel in GetChannels(channelIDs))
        {
            if (channel != null)
            {
                // A null unit string interpolates as empty, which leaves an empty field between
                // two commas.
                sb.Append($"{UnitToolBox.UnitToString(channel.Unit)},");
            }
        }

        return sb.ToString();
    }

    public object Clone()
    {
        ChannelCollection clone = new ChannelCollection();

        foreach (Channel original in _channels.Values.ToArray())
        {
            // Each channel clone is rebuilt from its definition only, so the copy has no raw data
            // and no computed or set value, and it starts from the not-yet-computed sentinel.
            clone.AddChannel((Channel)original.Clone());
        }

        foreach (ChannelPackage original in _channelPackages.Values.ToArray())
        {
            // Packages copy their ID lists, so the clone's packages share no list with the
            // original.
            clone.AddPackage((ChannelPackage)original.Clone());
        }

        return clone;
    }
}
