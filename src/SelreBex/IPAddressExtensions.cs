/*
 * Works out network and broadcast addresses byte by byte from an address and a subnet mask. It
 * also compares two addresses by their network addresses under a shared mask.
 */
using System.Net;

namespace SelreBex
{
    public static class IPAddressExtensions
    {
        /// <summary>
        /// Calculates Broadcast Address by bitwise ip | (ip ^ subnet).
        /// </summary>
        public static IPAddress? GetBroadcastAddress(this IPAddress ip, IPAddress subnet)
        {
            byte[] ipAddr = ip.GetAddressBytes();
            byte[] subnetMask  = subnet.GetAddressBytes();

            // An IPv4 address with an IPv6 mask, or the other way round, has a different byte
            // count, so null is returned instead of an address.
            if (ipAddr.Length != subnetMask.Length)
            {
                return null;
            }

            var broadcastAddress = new byte[ipAddr.Length];

            for (int i = 0; i < broadcastAddress.Length; i++)
            {
                broadcastAddress[i] = (byte)(ipAddr[i] | (subnetMask[i] ^ 255));
            }

            return new IPAddress(broadcastAddress);
        }

        /// <summary>
        /// Calculates Network Address by bitwise ip & subnetMask
        /// </summary>
        public static IPAddress? GetNetworkAddress(this IPAddress ip, IPAddress subnet)
        {
            byte[] ipAddr = ip.GetAddressBytes();
            byte[] subnetMask = subnet.GetAddressBytes();
            
            if (ipAddr.Length != subnetMask.Length)
            {
                return null;
            }

            var networkAddress = new byte[ipAddr.Length];

            for (int i = 0; i < networkAddress.Length; i++)
            {
                networkAddress[i] = (byte)(ipAddr[i] & (subnetMask[i]));
            }

            return new IPAddress(networkAddress);
        }


        /// <summary>
        /// Checks if this ip belongs to the same network by network addresses
        /// </summary>
        public static bool BelongToSameNetwork(this IPAddress ip2, IPAddress ip, IPAddress subnet)
        {
            IPAddress network1 = ip.GetNetworkAddress(subnet);
            IPAddress network2 = ip2.GetNetworkAddress(subnet);

            // If ip's network address is null because of a length mismatch, the result is false
            // without any comparison.
            return network1?.Equals(network2) == true;
        }
        
    }
}
