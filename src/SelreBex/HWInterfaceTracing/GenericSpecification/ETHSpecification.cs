using System.Net;

namespace SelreBex.HWInterfaceTracing.GenericSpecification
{
    public class ETHSpecification : InterfaceSpecification
    {
        /// <summary>
        /// Standard gateway
        /// </summary>
        public IPAddress Gateway { get; set; } = new IPAddress(0);
        /// <summary>
        /// IPAddress
        /// </summary>
        public IPAddress IP { get; set; } = new IPAddress(0);
        /// <summary>
        /// IPMask
        /// </summary>
        public IPAddress Mask { get; set; } = new IPAddress(0);
        /// <summary>
        /// MAC adress
        /// </summary>
        public string MAC { get; set; } = string.Empty;
        /// <summary>
        /// DHCP status
        /// </summary>
        public bool DHCP { get; set; }
        /// <summary>
        /// Tells if interface supports Gigabit ethernet
        /// </summary>
        public bool GigaBit { get; set; }
        /// <summary>
        /// Gets the IP Adress on the port the server runs at
        /// </summary>
        public int Port { get; set; }

        public IPAddress Broadcast
        {
            get
            {
                if (IP.Equals(new IPAddress(0)) || Mask.Equals(new IPAddress(0)))
                {
                    return new IPAddress(0);
                }

                uint ip = BitConverter.ToUInt32(IP.GetAddressBytes(), 0);
                uint ipMask = BitConverter.ToUInt32(Mask.GetAddressBytes(), 0);
                return new IPAddress(BitConverter.GetBytes((ip | (~ipMask))));
            }
        }

        public IPAddress Network
        {
            get
            {
                if (IP.Equals(new IPAddress(0)) || Mask.Equals(new IPAddress(0)))
                {
                    return new IPAddress(0);
                }

                uint ip = BitConverter.ToUInt32(IP.GetAddressBytes(), 0);
                uint ipMask = BitConverter.ToUInt32(Mask.GetAddressBytes(), 0);
                return new IPAddress(BitConverter.GetBytes((ip & ipMask)));
            }
        }

        public ETHSpecification()
        {
            InterfaceType = InterfaceType.ETH;
        }
        /// <summary>
        /// Compares two IPs
        /// </summary>
        /// <param name="specificationToCompare">ETHSpec to compare this to</param>
        /// <returns>True if equal</returns>
        public bool EqualsIP(ETHSpecification specificationToCompare)
        {
            // Compares text forms. A null IP prints as empty, so two nulls compare equal; a null
            // argument throws.
            if ($"{IP}" == $"{specificationToCompare.IP}")
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Compares IP and Masks.
        /// </summary>
        /// <param name="specificationToCompare">ETHSpecification to compare this to</param>
        /// <returns>True if equal</returns>
        public bool EqualsIPMask(ETHSpecification specificationToCompare)
        {
            // The mask is compared only when the IPs already match.
            if (this.EqualsIP(specificationToCompare))
            {
                if ($"{Mask}" == $"{specificationToCompare.Mask}")
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Compares IP Mask and Port
        /// </summary>
        /// <param name="specificationToCompare">ETHSpecification to compare this to</param>
        /// <returns>True if equal</returns>
        public bool EqualsIPMaskPort(ETHSpecification specificationToCompare)
        {
            if (this.EqualsIPMask(specificationToCompare) && Port == specificationToCompare.Port)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Addresses are rebuilt by parsing their text, so the clone shares no IPAddress instance.
        /// A null address makes Parse throw. InterfaceType comes from the constructor.
        /// </summary>
        public override InterfaceSpecification DeepClone()
            => new ETHSpecification() { Name = Name, Description = Description, DHCP = DHCP, GigaBit = GigaBit, MAC = MAC, Port = Port, IP = IPAddress.Parse($"{this.IP}"), Gateway = IPAddress.Parse($"{this.Gateway}"), Mask = IPAddress.Parse($"{this.Mask}"), Available = Available };
    }
}
