using System.Linq;
using System.Collections.Generic;
using SelreBex.SoftwareConfiguration.Attributes;

namespace LoggerEngine.DAQCore.Devices
{
    /// <summary>
    /// Base class for interlace setup.
    /// </summary>
    public abstract class InterlacedChannelKeys
    {
        /// <summary>
        /// Default channel.
        /// </summary>
        public const uint Default = 0;

        /// <summary>
        /// Get the channels.
        /// </summary>
        /// <returns>List with all channels.</returns>
        public List<uint> GetChannelKeys()
        {
            // Returns a copy, so callers can change the list without touching the registered
            // channels. Order follows the dictionary's enumeration.
            return channelNames.Keys.ToList();
        }

        /// <summary>
        /// Get the channel name for a given channel id.
        /// </summary>
        /// <param name="channelID">the channel id</param>
        /// <returns>the channel name</returns>
        public string GetChannelName(uint channelID)
        {
            if (channelNames.TryGetValue(channelID, out string name))
            {
                return name;
            }

            // An unregistered id gives an empty string instead of throwing. Use ContainsKey to
            // tell it apart from a channel registered with an empty name.
            return string.Empty;
        }

        /// <summary>
        /// Get all channel names.
        /// </summary>
        /// <returns>List with all channel names</returns>
        public List<string> GetChannelNames()
        {
            // Also a copy. Its order matches GetChannelKeys only while the dictionary is not
            // changed between the two calls.
            return channelNames.Values.ToList();
        }

        /// <summary>
        /// Channels to interlace.
        /// </summary>
        protected readonly Dictionary<uint, string> channelNames = new Dictionary<uint, string>();

        /// <summary>
        /// Check if channel is registrated to device.
        /// </summary>
        /// <param name="channeID"></param>
        /// <returns></returns>
        public bool ContainsKey(uint channeID)
        {
            return channelNames.ContainsKey(channeID);
        }
    }
}
