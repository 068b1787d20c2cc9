using SelreBex.Logging;
using static SelreBex.DeviceSettingsIO.ADMAInterfaceGroups;

namespace SelreBex.DeviceSettingsIO
{
    /// <summary>
    /// ADMA CAN module interface settings
    /// </summary>
    public class CANInterfaceSettings : InterfaceSettings
    {
        #region Properties

        /// <summary>
        /// CAN interface modus
        /// </summary>
        public ADMAInterface CANInterface { get; private set; }

        /// <summary>
        /// Baud rate
        /// </summary>
        public CANBaudrates BaudRate { get; internal set; } = CANBaudrates.kBps_125;
        /// <summary>
        /// Break on missing ACK
        /// </summary>
        public bool BreakOnMissingAck { get; internal set; }
        /// <summary>
        /// Terminating enabled
        /// </summary>
        public bool TerminatingEnabled { get; internal set; }
        /// <summary>
        /// Prescaler
        /// </summary>
        public int Prescaler { get; internal set; }
        /// <summary>
        /// Resychronization jump width
        /// </summary>
        public int SJW { get; internal set; }

        /// <summary>
        /// Tseg1
        /// </summary>
        public int TSEG1 { get; internal set; }

        /// <summary>
        /// Tseg2
        /// </summary>
        public int TSEG2 { get; internal set; }


        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="canInterface">ADMA interface</param>
        /// <exception cref="AdmaInterfaceEnumException"></exception>
        public CANInterfaceSettings(ADMAInterface canInterface)
        {
            // Exactly one flag must be set. A combination of interfaces or an empty value (0)
            // throws. This check must run first, because HasFlag with an empty value always
            // returns true.
            if (canInterface.CountFlagsSet() != 1)
            {
                throw new AdmaInterfaceEnumException($"Wrong number of ADMA interfaces are set. \r\n{canInterface.CountFlagsSet()} are set, only 1 is accepted.");
            }

            // Passes only when the single flag lies inside the CAN group mask, so an Ethernet or
            // UART flag throws here.
            if (!_admaCANInterfaces.HasFlag(canInterface))
            {
                throw new AdmaInterfaceEnumException($"Wrong kind of ADMA interface was set.\r\nOnly CAN interface is expected.");
            }

            // Assigned only after both checks, and the setter is private, so a constructed object
            // always holds exactly one valid CAN interface.
            CANInterface = canInterface;
        }
    }
}
