using SelreBex.Logging;
using System;
using System.Collections.Generic;
using static SelreBex.DeviceSettingsIO.ADMAInterfaceGroups;

namespace SelreBex.DeviceSettingsIO
{
    /// <summary>
    /// ADMA CAN module settings
    /// </summary>
    public class CANModuleSettings
    {
        #region Properties

        /// <summary>
        /// CAN is valid for ADMA
        /// </summary>
        public bool Valid { get; internal set; }

        /// <summary>
        /// CAN base ID
        /// </summary>
        public uint BaseID { get; internal set; }

        /// <summary>
        /// CAN data output version
        /// </summary>
        public Version DataOutputVersion { get; internal set; } = new Version();

        /// <summary>
        /// CAN identifier
        /// </summary>
        public CANIndentifier Identifier { get; internal set; }
        #endregion

        #region COnstructor

        /// <summary>
        /// Constructor
        /// </summary>
        public CANModuleSettings() { }
        #endregion

        #region Methods

        /// <summary>
        /// Gets the CAN Interface setting
        /// </summary>
        /// <param name="canInterface">ADMA interface</param>
        /// <returns>CAN interface settings for the input interface</returns>
        /// <exception cref="AdmaInterfaceEnumException"></exception>
        public CANInterfaceSettings GetCANInterfaceSetting(ADMAInterface canInterface)
        {
            // Same validation as the CANInterfaceSettings constructor: an invalid interface
            // throws, it never returns null.
            if (canInterface.CountFlagsSet() != 1)
            {
                throw new AdmaInterfaceEnumException($"Wrong number of ADMA interfaces are set. \r\n{canInterface.CountFlagsSet()} are set, only 1 is accepted.");
            }

            if (!_admaCANInterfaces.HasFlag(canInterface))
            {
                throw new AdmaInterfaceEnumException($"Wrong kind of ADMA interface was set.\r\nOnly CAN interface is expected.");
            }

            // A valid CAN interface with no stored entry falls through to null, so callers must
            // check the result.
            if (_canSettings.ContainsKey(canInterface))
            {
                return _canSettings[canInterface];
            }

            // Null here means no settings were added for this interface, not that the interface is
            // invalid.
            return null;
        }

        /// <summary>
        /// Sets a CAN interface setting
        /// </summary>
        /// <param name="canSettings">CAN settings</param>
        /// <returns>True if the CAN settings were set, if not false</returns>.
        internal bool AddCANInterfaceSetting(CANInterfaceSettings canSettings)
        {
            // The first setting added for an interface wins. A duplicate is neither replaced nor
            // thrown, only reported by returning false. A null argument throws
            // NullReferenceException on the property access.
            if (_canSettings.ContainsKey(canSettings.CANInterface))
            {
                return false;
            }
            else
            {
                // The key is the object's own CANInterface, already validated by its constructor,
                // so no checks are repeated here.
                _canSettings.Add(canSettings.CANInterface, canSettings);
                return true;
            }
        }
        #endregion

        #region Fields
        /// <summary>
        /// CAN settings
        /// </summary>
        private Dictionary<ADMAInterface, CANInterfaceSettings> _canSettings = new Dictionary<ADMAInterface, CANInterfaceSettings>();
        #endregion
    }
}
