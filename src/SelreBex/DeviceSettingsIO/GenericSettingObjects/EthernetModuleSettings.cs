/*
 * Keeps the settings of the three Ethernet ports in a dictionary keyed by interface and mirrors
 * them in an ordered array. The constructor creates one EthernetInterfaceSettings each for ETH1,
 * ETH2 and ETH3. It then copies those same objects into EthernetSettings in that order, so a
 * property changed through one view shows in the other. GetEthernetInterfaceSetting checks the
 * interface before looking it up.
 */
using System.Collections.Generic;
using SelreBex.Logging;
using static SelreBex.DeviceSettingsIO.ADMAInterfaceGroups;

namespace SelreBex.DeviceSettingsIO.GenericSettingObjects
{
    public class EthernetModuleSettings
    {
        #region Properties
        public EthernetInterfaceSettings[] EthernetSettings { get; internal set; }

        private Dictionary<ADMAInterface, EthernetInterfaceSettings> _ethernetSettings = new Dictionary<ADMAInterface, EthernetInterfaceSettings>();
        public ContentProvider.ContentState ResultState { get; internal set; } = DeviceSettingsIO.ContentProvider.ContentState.NotRequested;
        #endregion

        public EthernetModuleSettings() 
        {
            SetEthernetInterfaceSetting(new EthernetInterfaceSettings(ADMAInterface.ETH1));
            SetEthernetInterfaceSetting(new EthernetInterfaceSettings(ADMAInterface.ETH2));
            SetEthernetInterfaceSetting(new EthernetInterfaceSettings(ADMAInterface.ETH3));
            // The array keeps the references taken here. A later SetEthernetInterfaceSetting
            // replaces only the dictionary entry, so EthernetSettings keeps the earlier object for
            // that port.
            EthernetSettings = new EthernetInterfaceSettings[3];
            EthernetSettings[0] = _ethernetSettings[ADMAInterface.ETH1];
            EthernetSettings[1] = _ethernetSettings[ADMAInterface.ETH2];
            EthernetSettings[2] = _ethernetSettings[ADMAInterface.ETH3];
        }

        /// <summary>
        /// Gets the Ethernet Interface setting
        /// </summary>
        /// <param name="ethernetInterface">ADMA interface</param>
        /// <returns>Ethernet interface settings for the input interface</returns>
        /// <exception cref="AdmaInterfaceEnumException"></exception>
        public EthernetInterfaceSettings GetEthernetInterfaceSetting(ADMAInterface ethernetInterface)
        {
            if (ethernetInterface.CountFlagsSet() != 1)
            {
                throw new AdmaInterfaceEnumException($"Wrong number of ADMA interfaces are set. \r\n{ethernetInterface.CountFlagsSet()} are set, only 1 is accepted.");
            }

            if (!_admaEthernetInterfaces.HasFlag(ethernetInterface))
            {
                throw new AdmaInterfaceEnumException($"Wrong kind of ADMA interface was set.\r\nOnly ethernet interface is expected.");
            }

            // Returns null for a key that is not present, although the constructor stores all
            // three ports.
            if (_ethernetSettings.ContainsKey(ethernetInterface))
            {
                return _ethernetSettings[ethernetInterface];
            }

            return null;
        }

        /// <summary>
        /// Sets a Ethernet interface setting
        /// </summary>
        /// <param name="ethernetSettings">Ethernet settings</param>
        /// <returns>True if the Ethernet settings were set, if not false</returns>.
        internal bool SetEthernetInterfaceSetting(EthernetInterfaceSettings ethernetSettings)
        {
            // Both branches return true: an existing port is replaced and a new one is added, so
            // the result never reports a rejection.
            if (_ethernetSettings.ContainsKey(ethernetSettings.EthernetInterface))
            {
                _ethernetSettings[ethernetSettings.EthernetInterface] = ethernetSettings;
                return true;
            }
            else
            {
                _ethernetSettings.Add(ethernetSettings.EthernetInterface, ethernetSettings);
                return true;
            }
        }
    }
}
