/*
 * Builds and holds a process-wide snapshot of the machine's IPv4 network adapters. The single
 * instance is created in a static field initializer, and its constructor runs one refresh. Each
 * later call to RefershInterfaces clears and rebuilds the adapter list. Only wireless and Ethernet
 * adapters that end up with at least one IPv4 address are kept, and ETHAdapterSpecification drops
 * repeated IP and mask pairs. ETHInterfaces flattens the kept adapters into one list of addresses.
 */
using SelreBex.HWInterfaceTracing.GenericSpecification;
using SelreBex.Logging;
using System.Net.NetworkInformation;

namespace SelreBex.HWInterfaceTracing
{
    public class HWInterfaceTracer
    {
        #region Singleton
        /// <summary>
        /// Singleton variable for HWInterfaceTracer
        /// </summary>
        private static HWInterfaceTracer _instance = new HWInterfaceTracer();
        /// <summary>
        /// Singleton Instance of HWInterfaceTracer
        /// </summary>
        /// <returns>Instance of HWInterfaceTracer</returns>
        public static HWInterfaceTracer Instance => _instance;

        /// <summary>
        /// Private Ctor for singleton HWInterfaceTracer
        /// </summary>
        private HWInterfaceTracer()
        {
            //add all Tracing here
            RefershInterfaces();
        }
        #endregion
        /// <summary>
        /// Forces a refersh of interfaces and resets information
        /// </summary>
        public void RefershInterfaces()
        {
            refreshETHInterfaces();
        }
        #region NetworkAdapter
        /// <summary>
        /// List of the ETHAdapterSpecifications
        /// </summary>
        private List<ETHAdapterSpecification> _networkAdapter = new List<ETHAdapterSpecification>();
        /// <summary>
        /// Wartable collection of the networkAdapter
        /// </summary>
        public IEnumerable<ETHAdapterSpecification> NetworkAdapter => _networkAdapter.AsEnumerable();
        /// <summary>
        /// Refreshes the Networkadapters
        /// </summary>
        private void refreshETHInterfaces()
        {
            //get all interfaces
            NetworkInterface[] interfaces = NetworkInterface.GetAllNetworkInterfaces();
            // Clearing first makes each refresh replace the earlier snapshot instead of adding to
            // it.
            _networkAdapter.Clear();
            //for each interfaces set info
            foreach (NetworkInterface networkInterface in interfaces)
            {
                // The non-short-circuit | evaluates both comparisons but gives the same result as
                // ||.
                if (networkInterface.NetworkInterfaceType == NetworkInterfaceType.Wireless80211 |
                    networkInterface.NetworkInterfaceType == NetworkInterfaceType.Ethernet)
                {
                    ETHAdapterSpecification specification = new ETHAdapterSpecification(networkInterface.Description, networkInterface.Name);
                    foreach (UnicastIPAddressInformation IPInfo in networkInterface.GetIPProperties().UnicastAddresses)
                    {
                        // Starts as false so that an address whose origin cannot be read counts as
                        // not manually assigned.
                        bool isStatic = false;
                        try
                        {
                            // Any exception thrown while reading PrefixOrigin is swallowed by the
                            // empty catch, leaving isStatic false.
                            if (IPInfo.PrefixOrigin == PrefixOrigin.Manual)
                            { isStatic = true; }
                        }
                        catch { }
                        // A manually assigned IPv4 address is kept even when the adapter is not
                        // up, while a DHCP or other address needs an up adapter. IPv6 addresses
                        // are always skipped.
                        if ((networkInterface.OperationalStatus == OperationalStatus.Up | isStatic) && IPInfo.Address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                        {
                            // Adding the same IP with the same mask twice is ignored inside
                            // AddETHInterfaces.
                            specification.AddETHInterfaces(IPInfo.Address, IPInfo.IPv4Mask);
                        }
                    }
                    // Adapters left with no qualifying IPv4 address are not listed at all.
                    if (specification.ETHInterfaces.Any())
                    {
                        _networkAdapter.Add(specification);
                    }
                }
            }
        }
        #endregion
        #region serial Ports
        /// <summary>
        /// List of available UART Interfaces
        /// </summary>
        private List<UARTSpecification> _uartInterfaces = new List<UARTSpecification>();
        /// <summary>
        /// Gets the available UART interfaces
        /// </summary>
        public IEnumerable<UARTSpecification> UARTInterfaces => _uartInterfaces.AsEnumerable();
        #endregion
        public IEnumerable<ETHSpecification> ETHInterfaces
        {
            get
            {
                // A new list is built on every read, but it holds references to the same
                // ETHSpecification objects stored in the adapters. A caller that changes one of
                // them through its public setters changes the stored snapshot.
                List<ETHSpecification> tempETHInterface = new List<ETHSpecification>();
                foreach (ETHAdapterSpecification specification in _networkAdapter)
                {
                    foreach (ETHSpecification ethSpecification in specification.ETHInterfaces)
                    {
                        // This logs one debug line per address on every read of the property, not
                        // only when refreshing.
                        MessageLogger.Log(string.Empty, $"Ethernet Adapter found IP:{ethSpecification.IP} Subnet:{ethSpecification.Mask}", MessageType.Debug);
                        tempETHInterface.Add(ethSpecification);
                    }
                }
                return tempETHInterface;
            }
        }
    }
}
