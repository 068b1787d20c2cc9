namespace SelreBex.DeviceSettingsIO
{
    /// <summary>
    /// Groups of ADMA interfaces by kind
    /// </summary>
    internal static class ADMAInterfaceGroups
    {
        /// <summary>
        /// All UART interfaces
        /// </summary>
        internal const ADMAInterface _admaUartInterfaces = ADMAInterface.AllUART;

        /// <summary>
        /// All CAN interfaces
        /// </summary>
        internal const ADMAInterface _admaCANInterfaces = ADMAInterface.AllCAN;

        /// <summary>
        /// All ethernet interfaces
        /// </summary>
        internal const ADMAInterface _admaEthernetInterfaces = ADMAInterface.ETH1 | ADMAInterface.ETH2 | ADMAInterface.ETH3;
    }
}
