using SelreBex.Logging;
using static SelreBex.DeviceSettingsIO.ADMAInterfaceGroups;

namespace SelreBex.DeviceSettingsIO
{
    /// <summary>
    /// UART interface settings
    /// </summary>
    public class UARTInterfaceSettings
    {
        #region Properties

        /// <summary>
        /// ADMA interface
        /// </summary>
        public ADMAInterface UARTInterface { get; private set; }

        /// <summary>
        /// Baudrate
        /// </summary>
        public UARTBaudrates BaudRate { get; internal set; }

        /// <summary>
        /// Data bits
        /// </summary>
        public int DataBits { get; internal set; }

        /// <summary>
        /// Hanshake
        /// </summary>
        public int Handshake { get; internal set; }

        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="uartInterface">ADMA interface</param>
        /// <exception cref="AdmaInterfaceEnumException">ADMA interface is wrong</exception>
        public UARTInterfaceSettings(ADMAInterface uartInterface)
        {
            // Exactly one flag must be set. Combined or empty values throw before the group check,
            // which would accept an empty value.
            if (uartInterface.CountFlagsSet() != 1)
            {
                throw new AdmaInterfaceEnumException($"Wrong number of ADMA interfaces are set. \r\n{uartInterface.CountFlagsSet()} are set, only 1 is accepted.");
            }

            // The flag must belong to the UART group mask.
            if (!_admaUartInterfaces.HasFlag(uartInterface))
            {
                throw new AdmaInterfaceEnumException($"Wrong kind of ADMA interface was set.\r\nOnly UART interface is expected.");
            }

            // Fixed after validation by the private setter. This class does not derive from
            // InterfaceSettings, so it has no Enabled flag.
            UARTInterface = uartInterface;
        }

    }
}
