/*
 * Names a group of channel IDs that were parsed together from one package definition.
 */
namespace SelreBex.DataInterpretation;

public class ChannelPackage : ICloneable
{
    public uint PackageID { get; }
    public string Description { get; }
    public IEnumerable<uint> ChannelIDs { get; }
    public string Name { get; } = string.Empty;

    private List<uint> _channelIDs = new List<uint>();

    public ChannelPackage(string name, uint packageID, string description,
        List<uint> channelIDs)
    {
        Name = name;
        PackageID = packageID;
        Description = description;
        // Keeps the caller's list itself rather than a copy; Clone is what produces an independent
        // list.
        ChannelIDs = channelIDs;
    }

    public object Clone()
    {
        return new ChannelPackage(Name, PackageID, Description, ChannelIDs.ToList());
    }
}
