using System.Net;

namespace SelreBex.HWInterfaceTracing.GenericSpecification
{
    /// <summary>
    /// One operating-system adapter with its distinct IPv4 address and mask pairs.
    /// </summary>
    public class ETHAdapterSpecification
    {
        /// <summary>
        /// The description of the Network Adapter
        /// </summary>
        public string Description { get; private set; } = string.Empty;
        /// <summary>
        /// The name of the Network Adapter
        /// </summary>
        public string Name { get; private set; } = string.Empty;
        /// <summary>
        /// List of available ETH Interfaces
        /// </summary>
        private List<ETHSpecification> _ethInterfaces = new List<ETHSpecification>();

        /// <summary>
        /// A view over the live list, not a copy; adding while a caller enumerates makes that
        /// enumeration throw.
        /// </summary>
        public IEnumerable<ETHSpecification> ETHInterfaces => _ethInterfaces.AsEnumerable();

        public ETHAdapterSpecification(string description, string name)
        {
            Description = description;
            Name = name;
        }
        /// <summary>
        /// Adds eth IPaddress to List if its not already existing
        /// </summary>
        /// <param name="ip">Iinterface IPAddress</param>
        /// <param name="mask">Interface Mask</param>
        public void AddETHInterfaces(IPAddress ip, IPAddress mask)
        {
            // Duplicates are judged by IP and mask text. The same IP with a different mask is
            // added as a second entry.
            ETHSpecification ethInterface = new ETHSpecification() { IP = ip, Mask = mask };
            foreach (ETHSpecification eth in _ethInterfaces)
            {
                if (eth.EqualsIPMask(ethInterface))
                {
                    return;
                }
            }
            _ethInterfaces.Add(ethInterface);
        }
    }
}
