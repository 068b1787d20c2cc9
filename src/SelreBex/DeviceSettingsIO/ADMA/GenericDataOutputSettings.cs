using System.Collections.Generic;
using System.Linq;
using System.Net;

namespace SelreBex.DeviceSettingsIO.ADMA;
public abstract class GenericDataOutputSettings
{
    /// <summary>
    /// Indexed by stream in the same way as _destinationPorts, but each list is padded on its own.
    /// </summary>
    private readonly List<IPAddress> _destinationIPs = new List<IPAddress>();
    private readonly List<int> _destinationPorts = new List<int>();
    public bool DataOutputEnabled { get; set; }
    public ADMAInterface SendViaInterface { get; set; } = ADMAInterface.CAN1;
    public IPAddress DestinationIP
    {
        get
        {
            if (!this._destinationIPs.IsNullOrEmpty())
            {
                return this._destinationIPs[0];
            }
            return IPAddress.Parse("0.0.0.0");
        }
    }
    public int DestinationPort
    {
        get
        {
            if (!this._destinationPorts.IsNullOrEmpty())
            {
                return this._destinationPorts[0];
            }
            return 0;
        }
    }
    public int StreamCount { get; internal set; } = 1;
    public IPAddress GetIPAddress(int streamIndex)
    {
        if (streamIndex < this._destinationIPs.Count)
        {
            return this._destinationIPs[streamIndex];
        }
        return IPAddress.Parse("0.0.0.0");
    }
    public int GetPort(int streamIndex)
    {
        if (streamIndex < this._destinationPorts.Count)
        {
            return this._destinationPorts[streamIndex];
        }
        return 0;
    }
    public void SetIPAddress(IPAddress ipAddress, int streamIndex = 0)
    {
        if (ipAddress == null)
        {
            return;
        }
        if (streamIndex >= this.StreamCount)
        {
            return;
        }
        while (this._destinationIPs.Count < this.StreamCount)
        {
            this._destinationIPs.Add(IPAddress.Parse("0.0.0.0"));
        }
        this._destinationIPs[streamIndex] = ipAddress;
    }
    /// <summary>
    /// Pads with port 0 in the same way that SetIPAddress pads with 0.0.0.0.
    /// </summary>
    public void SetPort(int port, int streamIndex = 0)
    {
        if (streamIndex >= this.StreamCount)
        {
            return;
        }
        while (this._destinationPorts.Count < this.StreamCount)
        {
            this._destinationPorts.Add(0);
        }
        this._destinationPorts[streamIndex] = port;
    }
}
