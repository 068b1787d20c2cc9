/*
 * Holds the settings of the device's UART ports in two collections: a dictionary for lookup by
 * interface and a list that keeps the order of insertion for the array property.
 * AddUARTInterfaceSetting appends to both and refuses a port that is already present. Assigning
 * the array property rebuilds both collections from the given array. GetUARTInterfaceSetting
 * checks that exactly one UART flag is passed before looking it up.
 */
using SelreBex.Logging;
using System.Collections.Generic;
using System.Linq;
using static SelreBex.DeviceSettingsIO.ADMAInterfaceGroups;

namespace SelreBex.DeviceSettingsIO
{
    /// <summary>
    /// UART module settings
    /// </summary>
    public class UARTModuleSettings
    {
        #region Properties

        /// <summary>
        /// UART is valid for ADMA
        /// </summary>
        public bool Valid { get; internal set; }

        /// <summary>
        /// UART interface settings
        /// </summary>
        public UARTInterfaceSettings[] UARTInterfaceSettings
        {
            set
            {
                _uartSettingsList = value.ToList();
                // ToDictionary throws ArgumentException if two entries share an interface, and a
                // null array throws ArgumentNullException.
                _uartSettings = value.ToDictionary(s => s.UARTInterface);
            }
            get
            {
                // With no ports stored, the getter returns a one-element array holding a new COM
                // entry with default values. That entry is not stored, so GetUARTInterfaceSetting
                // for COM still returns null and a later add for COM succeeds.
                if (_uartSettingsList.Count == 0)
                {
                    UARTInterfaceSettings[] placeholder = new UARTInterfaceSettings[1];
                    placeholder[0] = new UARTInterfaceSettings(ADMAInterface.COM);
                    return placeholder;
                }
                else
                {
                    // Returns a copy, so replacing elements of the returned array does not change
                    // the stored list.
                    return _uartSettingsList.ToArray();
                }
            }
        }
        #endregion

        #region COnstructor

        /// <summary>
        /// Constructor
        /// </summary>
        public UARTModuleSettings() { }
        #endregion

        #region Methods

        /// <summary>
        /// Gets the UART Interface setting
        /// </summary>
        /// <param name="uartInterfaces">ADMA interface</param>
        /// <returns>UART interface settings for the input interface</returns>
        /// <exception cref="AdmaInterfaceEnumException"></exception>
        public UARTInterfaceSettings GetUARTInterfaceSetting(ADMAInterface uartInterfaces)
        {
            if (uartInterfaces.CountFlagsSet() != 1)
            {
                throw new AdmaInterfaceEnumException($"Wrong number of ADMA interfaces are set. \r\n{uartInterfaces.CountFlagsSet()} are set, only 1 is accepted.");
            }

            if (!_admaUartInterfaces.HasFlag(uartInterfaces))
            {
                throw new AdmaInterfaceEnumException($"Wrong kind of ADMA interface was set.\r\nOnly UART interface is expected.");
            }

            if (_uartSettings.ContainsKey(uartInterfaces))
            {
                return _uartSettings[uartInterfaces];
            }
            return null;
        }

        /// <summary>
        /// Sets a UART interface setting
        /// </summary>
        /// <param name="uartSettings">UART settings</param>
        /// <returns>True if the UART settings were set, if not false</returns>.
        internal bool AddUARTInterfaceSetting(UARTInterfaceSettings uartSettings)
        {
            // A second entry for the same interface returns false and leaves the first entry in
            // place.
            if (_uartSettings.ContainsKey(uartSettings.UARTInterface))
            {
                return false;
            }
            else
            {
                _uartSettings.Add(uartSettings.UARTInterface, uartSettings);
                _uartSettingsList.Add(uartSettings);
                
                return true;
            }
        }
        #endregion

        #region Fields
        /// <summary>
        /// UART settings
        /// </summary>
        private Dictionary<ADMAInterface, UARTInterfaceSettings> _uartSettings = new Dictionary<ADMAInterface, UARTInterfaceSettings>();
        /// <summary>
        /// Kept in step with _uartSettings so the getter returns ports in the order they were
        /// added.
        /// </summary>
        private List<UARTInterfaceSettings> _uartSettingsList = new List<UARTInterfaceSettings>();
        #endregion
    }
}
