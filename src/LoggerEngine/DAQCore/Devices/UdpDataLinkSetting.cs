using SelreBex.HWInterfaceTracing.GenericSpecification;
using LoggerEngine.DAQCore.DataReceiving;
using LoggerEngine.DAQCore.DataReceiving.UDP;


namespace LoggerEngine.DAQCore.Devices
{
    /// <summary>
    /// Different types of the same interface converging on one destination indentified by IP and port.
    /// </summary>
    public class UdpDataLinkSetting : InterfaceDataLinkSetting
    {
        // Base ETH Setting for receiving data.
        public ETHSpecification SourceSetting { get; set; }

        // Base ETH setting for sending data.
        public ETHSpecification DestinationSetting { get; set; }
    }
}
