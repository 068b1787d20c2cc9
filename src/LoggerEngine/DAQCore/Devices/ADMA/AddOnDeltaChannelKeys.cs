/*
 * Supplies the five target channel keys, 1 through 5, and their display names. The factory passes
 * these keys to the interlaced AddOnMultiDelta link configuration.
 */
using LoggerEngine.DAQCore.Devices;

namespace LoggerEngine.DAQCore.Devices.ADMA;
public class AddOnDeltaChannelKeys : InterlacedChannelKeys
{
    public const uint Target1 = 1U;
    public const uint Target2 = 2U;
    public const uint Target3 = 3U;
    public const uint Target4 = 4U;
    public const uint Target5 = 5U;

    public AddOnDeltaChannelKeys()
    {
        channelNames.Add(Target1, "Target 1");
        channelNames.Add(Target2, "Target 2");
        channelNames.Add(Target3, "Target 3");
        channelNames.Add(Target4, "Target 4");
        channelNames.Add(Target5, "Target 5");
    }
}
