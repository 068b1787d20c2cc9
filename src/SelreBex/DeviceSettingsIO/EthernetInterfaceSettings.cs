using SelreBex.Logging;
using System.Net;
using static SelreBex.DeviceSettingsIO.ADMAInterfaceGroups;

namespace SelreBex.DeviceSettingsIO
{
    /// <summary>
    /// Ethernet interface settings
    /// </summary>
    public class EthernetInterfaceSettings : InterfaceSettings
    {
        #region Properties

        /// <summary>
        /// Ethernet interface modus
        /// </summary>
        public ADMAInterface EthernetInterface { get; private set; }


        /// <summary>
        /// DHCP enabled
        /// </summary>
        public bool DHCP { get; internal set; }

        /// <summary>
        /// Gigabit actice
        /// </summary>
        public bool GigaBit { get; internal set; }

        public ContentProvider.ContentState ResultState { get; internal set; } = DeviceSettingsIO.ContentProvider.ContentState.NotRequested;
        /// <summary>
        /// Gateway
        /// </summary>
        public IPAddress Gateway { get; internal set; } = new IPAddress(0);

        /// <summary>
        /// IP
        /// </summary>
        public IPAddress IP { get; set; } = new IPAddress(0);

        /// <summary>
        /// Mask
        /// </summary>
        public IPAddress Mask { get; set; } = new IPAddress(0);


        /// <summary>
        /// MAC
        /// </summary>
        public string MAC { get; internal set; } = string.Empty;

        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="ethernetInterface">ADMA interface</param>
        /// <exception cref="AdmaInterfaceEnumException"></exception>
        public EthernetInterfaceSettings(ADMAInterface ethernetInterface)
        {
            // ETH1 | ETH2 has two flags and is rejected here. A single CAN flag passes this check
            // but fails the next one.
            if (ethernetInterface.CountFlagsSet() != 1)
            {
                throw new AdmaInterfaceEnumException($"Wrong number of ADMA interfaces are set. \r\n{ethernetInterface.CountFlagsSet()} are set, only 1 is accepted.");
            }

            // HasFlag is true only when every bit of the argument lies inside the Ethernet group.
            if (!_admaEthernetInterfaces.HasFlag(ethernetInterface))
            {
                throw new AdmaInterfaceEnumException($"Wrong kind of ADMA interface was set.\r\nOnly ethernet interface is expected.");
            }

            EthernetInterface = ethernetInterface;
        }
    }
}
