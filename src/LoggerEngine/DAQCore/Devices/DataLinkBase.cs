using SelreBex.DataInterpretation;
using SelreBex.HWInterfaceTracing.GenericSpecification;
using SelreBex.Logging;
using SelreBex.SoftwareConfiguration.Attributes;
using LoggerEngine.DAQCore.DataReceiving;
using LoggerEngine.DAQCore.DataReceiving.UDP;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks.Dataflow;

namespace LoggerEngine.DAQCore.Devices
{
    /// <summary>
    /// Base of a receive chain: receiving module, then inputBufferBlock, then the source filter,
    /// then sourceFilterBufferBlock, then processingDataBlock, which calls DataProcessing. Derived
    /// classes supply the settings and the processing.
    /// </summary>
    public abstract class DataLinkBase : IDisposable
    {
        protected MainOperations mainOps = null;

        /// <summary>
        /// Static, so one lock and one request list are shared by every data link in the process.
        /// Buffering stays on while any link holds a request.
        /// </summary>
        private static readonly object lockBuffer = new object();
        private static readonly List<DataLinkBase> requestingBuffering = new List<DataLinkBase>();

        /// <summary>
        /// current settings to interface
        /// </summary>
        protected InterfaceDataLinkSetting interfaceDataLinkSetting;

        /// <summary>
        /// fire when receiving chain interfaces where initalized with the new link settings.
        /// When something (user settings new) changes, we need to fire a new trigger signal and also reinit the chain.
        /// </summary>
        public event EventHandler<EventArgs> ReinitReceivingChain = delegate { };

        /// <summary>
        /// Interface for data receiving.
        /// </summary>
        protected IDataReceivingModule receivingModule = null;

        /// <summary>
        /// contains all receiving data
        /// </summary>
        protected BufferBlock<ReceivedData> inputBufferBlock;

        /// <summary>
        /// Filtering blocks output (SourceIP and SourcePort).
        /// </summary>
        protected BufferBlock<ReceivedData> sourceFilterBufferBlock;

        /// <summary>
        /// Link from input buffer to the data processing action.
        /// All data from input buffer should be linked. IMPORTANT: else data stream is blocked.
        /// </summary>
        protected ActionBlock<ReceivedData> processingDataBlock;
        protected IDisposable processingDataBlockLink = null;

        protected List<IDisposable> sourceFilterBufferBlockLinks = new List<IDisposable>();

        protected bool dataInterpretationFailureFired;

        protected DataLinkBase(Device device, DataLinkConfiguration configuration, MainOperations mainOps)
        {
            ArgumentNullException.ThrowIfNull(device);
            ArgumentNullException.ThrowIfNull(mainOps);
            ArgumentNullException.ThrowIfNull(configuration);

            this.mainOps = mainOps;
            Device = device;
            Configuration = configuration;
            inputBufferBlock = new BufferBlock<ReceivedData>();
            sourceFilterBufferBlock = new BufferBlock<ReceivedData>();
            
            // With default options an ActionBlock handles one item at a time, so DataProcessing
            // never runs concurrently for one link.
            processingDataBlock = new ActionBlock<ReceivedData>(receivedData => { DataProcessing(receivedData); });
            // This link is created only here. The reinit paths never recreate it, so after
            // DeInitLinkToDataProcessing this object stops processing for good.
            processingDataBlockLink = sourceFilterBufferBlock.LinkTo(processingDataBlock);

            // This subscription is removed again in Dispose.
            Configuration.DataLinkTypeChanged += Configuration_DataLinkTypeChanged;
        }

        private void Configuration_DataLinkTypeChanged(object sender, EventArgs e)
        {
            ReInitDataReceivingChain();
        }

        /// <summary>
        /// Init data receiving Chain for ADMAs dataLinks.
        /// </summary>
        private void ReinitDataReceivingChainUDP(UdpDataLinkSetting setting)
        {
            // Stored before the early return, so ReinitReceivingChain handlers can see a disabled
            // or null setting as well.
            interfaceDataLinkSetting = setting;

            // Deregister and deinit where necessary.
            DeInitLinkToReceivingModule();
            // Tear down first, so a reinit never adds a second pair of filter links to
            // inputBufferBlock. Since receivingModule is now null, InitLinkToReceivingModule
            // registers from scratch.
            DeInitLinkToSourceFilter();

            if (setting == null || !setting.Enabled)
            {
                // Raised even when the link is disabled, so listeners learn that the chain is
                // down.
                OnReinitReceivingChain();
                return;
            }

            InitLinkToReceivingModule(setting.DestinationSetting);
            InitLinkToSourceFilterUDP(setting);

            OnReinitReceivingChain();
        }

        /// <summary>
        /// Deinit the Udp Receiving Module.
        /// </summary>
        private void DeInitLinkToReceivingModule()
        {
            if (receivingModule != null)
            {
                MessageLogger.Log($"{Device.ID}", $"[{Device.GetDeviceID()}] Deregister to destination:\r\nIP: {(receivingModule as UdpReceivingModule).LocalIPAddress}\r\nPort: {(receivingModule as UdpReceivingModule).LocalPort}\r\nBroadcast: {(receivingModule as UdpReceivingModule).LocalBroadcast}", MessageType.Debug);
            }
            receivingModule?.DeRegister(inputBufferBlock);
            // Dropped only after deregistration, so inputBufferBlock is detached from the module
            // it was registered with.
            receivingModule = null;
        }

        /// <summary>
        /// Deinit linking from inputbuffer to source - destination filter.
        /// </summary>
        private void DeInitLinkToSourceFilter()
        {
            // Also covers a null list. With no links, there is nothing to dispose.
            if (sourceFilterBufferBlockLinks == null || sourceFilterBufferBlockLinks.Count == 0)
                return;

            foreach (var link in sourceFilterBufferBlockLinks)
            {
                // Disposing a LinkTo result unlinks that source from its target.
                link?.Dispose();
            }

            // After Clear, IsLinkToSourceValid reports false.
            sourceFilterBufferBlockLinks.Clear();
        }

        /// <summary>
        /// Deinit data processing.
        /// </summary>
        private void DeInitLinkToDataProcessing()
        {
            processingDataBlockLink?.Dispose();
            processingDataBlockLink = null;
        }

        /// <summary>
        /// Init the Udp Receiving Module.
        /// </summary>
        private void InitLinkToReceivingModule(ETHSpecification destinationSetting)
        {
            // For a null spec, a missing IP or port -1, any current module is released so no stale
            // registration remains.
            if (IsETHSpecificationValid(destinationSetting) == false)
            {
                DeInitLinkToReceivingModule();
                return;
            }

            MessageLogger.Log($"{Device.ID}", $"[{Device.GetDeviceID()}] Expected Destination: \r\nName: {destinationSetting.Name}\r\nIP: {destinationSetting.IP}\r\nSubnet: {destinationSetting.Mask}\r\nPort: {destinationSetting.Port}\r\nBroadcast: {destinationSetting.Broadcast}", MessageType.Debug);
            UdpReceivingModule newDestinationModule = mainOps.DAQOperations.ReceivingModuleOperations.GetUDPReceivingModule(destinationSetting);

            if (newDestinationModule != null)
            {
                MessageLogger.Log($"{Device.ID}", $"[{Device.GetDeviceID()}] Used Destination:\r\nIP: {newDestinationModule.LocalIPAddress}\r\nSubnet: {newDestinationModule.LocalSubnet}\r\nPort: {newDestinationModule.LocalPort}\r\nBroadcast: {newDestinationModule.LocalBroadcast}\r\nUsed Address:{newDestinationModule.UsedAddress}", MessageType.Debug);

                if (receivingModule == null)
                {
                    receivingModule = newDestinationModule;
                    MessageLogger.Log($"{Device.ID}", $"[{Device.GetDeviceID()}] Register to destination", MessageType.Debug);
                    receivingModule.Register(inputBufferBlock);
                    return;
                }

                // Reference comparison. The same instance keeps its registration. A different one
                // is registered only after the old one is released, so inputBufferBlock is never
                // fed by two modules.
                if (receivingModule != newDestinationModule)
                {
                    MessageLogger.Log($"{Device.ID}", $"[{Device.GetDeviceID()}] Deregister old Receiving Module to destination", MessageType.Debug);
                    DeInitLinkToReceivingModule();
                    receivingModule = newDestinationModule;
                    MessageLogger.Log($"{Device.ID}", $"[{Device.GetDeviceID()}] Register to destination", MessageType.Debug);
                    receivingModule.Register(inputBufferBlock);

                    return;
                }
                else
                {
                    MessageLogger.Log($"{Device.ID}", $"[{Device.GetDeviceID()}] Link to destiantion already existing", MessageType.Debug);
                    return;
                }
            }
            // No module was available, so the old one is released too. LinkToDestinationState then
            // reports NotExisting.
            DeInitLinkToReceivingModule();
            return;
        }

        internal static bool IsETHSpecificationValid(ETHSpecification specification)
        {
            // Port -1 marks an unset port.
            return specification != null && specification.IP != null && specification.Port != -1;
        }

        /// <summary>
        /// Init all links from inputbuffer to source-destination filter.
        /// </summary>
        private void InitLinkToSourceFilterUDP(UdpDataLinkSetting setting)
        {
            // Without a module nothing feeds inputBufferBlock, so no filter links are made and
            // IsLinkToSourceValid stays false.
            if (receivingModule == null)
            {
                DeInitLinkToSourceFilter();
                return;
            }

            // Link order matters: a BufferBlock offers each message to its links in the order they
            // were added. Packets whose source IP and port match go to sourceFilterBufferBlock;
            // all others fall through to the next link.
            sourceFilterBufferBlockLinks.Add(inputBufferBlock.LinkTo(sourceFilterBufferBlock, x => ((x as ReceivedUdpData).SourceIP.Equals(setting.SourceSetting.IP) && (x as ReceivedUdpData).SourcePort == setting.SourceSetting.Port)));
            // The NullTarget link discards every non-matching packet. Without it, a non-matching
            // packet at the head of the BufferBlock would stay there and hold back every later
            // packet.
            sourceFilterBufferBlockLinks.Add(inputBufferBlock.LinkTo(DataflowBlock.NullTarget<ReceivedData>()));
        }

        /// <summary>
        /// Add buffering request.
        /// </summary>
        /// <param name="requester"></param>
        protected static void RequestBuffering(DataLinkBase requester)
        {
            lock (lockBuffer)
            {
                // Duplicates are ignored, so a single ReleaseBuffering undoes any number of
                // requests from the same link.
                if (!requestingBuffering.Contains(requester))
                {
                    requestingBuffering.Add(requester);
                    return;
                }
            }
        }

        /// <summary>
        /// Release buffering.
        /// </summary>
        /// <param name="requester"></param>
        protected static void ReleaseBuffering(DataLinkBase requester)
        {
            lock (lockBuffer)
            {
                // Removing a link that holds no request does nothing.
                requestingBuffering.Remove(requester);
                return;
            }
        }

        /// <summary>
        /// Check if the buffering should be applied. => min one task request buffering.
        /// </summary>
        /// <returns></returns>
        protected static bool IsBufferingEnabled()
        {
            // True while at least one link holds a buffering request.
            return requestingBuffering.Count > 0;
        }

        /// <summary>
        /// Reset buffering. => release buffering.
        /// </summary>
        protected static void ResetBuffering()
        {
            lock (lockBuffer)
            {
                // Clears the requests of every link, not only the caller's.
                requestingBuffering?.Clear();

                return;
            }
        }

        /// <summary>
        /// Device of data link.
        /// </summary>
        public Device Device { get; }

        /// <summary>
        /// Data link configuration.
        /// </summary>
        public DataLinkConfiguration Configuration { get; }

        /// <summary>
        /// Get Receving Module state (if udp).
        /// </summary>
        public ReceivingModuleState LinkToDestinationState
        {
            get
            {
                if (receivingModule == null)
                {
                    return ReceivingModuleState.NotExisting;
                }

                // Non-UDP modules report NotExisting, the same as having no module.
                if (receivingModule is UdpReceivingModule udpReceivingModule)
                {
                    return udpReceivingModule.ModuleState;
                }

                return ReceivingModuleState.NotExisting;
            }
        }

        /// <summary>
        /// Check if the link to source is valid (Key satis valid)
        /// </summary>
        public bool IsLinkToSourceValid
        {
            get
            {
                // True only while filter links exist, that is, when the last init found a
                // receiving module. It says nothing about whether matching packets actually
                // arrive.
                if (sourceFilterBufferBlockLinks.Count > 0) return true;
                return false;
            }
        }

        /// <summary>
        /// Reinit the data receiving chain. For example, when new device settings are given.
        /// </summary>
        protected void ReInitDataReceivingChain()
        {
            // Reset on every reinit, so the flag only covers the chain built from the current
            // settings.
            dataInterpretationFailureFired = false;

            if (Configuration.DataLinkType == DataLinkType.UDP)
            {
                ReinitDataReceivingChainUDP(GetUDPDataLinkSettings());
            }
            else
            {
                // Non-UDP types only tear down the receive side. ReinitReceivingChain is not
                // raised on this path.
                DeInitLinkToReceivingModule();
                DeInitLinkToSourceFilter();
            }
        }

        /// <summary>
        /// Deinit all datareceiving elements.
        /// </summary>
        protected void DeInitDataInputChain()
        {
            DeInitLinkToReceivingModule();
            DeInitLinkToSourceFilter();
            // This also drops the processing link, which only the constructor creates, so
            // ReInitDataReceivingChain cannot bring processing back.
            DeInitLinkToDataProcessing();
        }

        /// <summary>
        /// Init specifics dataflow elements which should start after data interpretation.
        /// </summary>
        protected abstract void InitDataChain();

        /// <summary>
        /// Deinit specifics dataflow elements which a data sample was interprated.
        /// </summary>
        protected abstract void DeInitDataChain();

        /// <summary>
        /// Get Data Link Settings for recording. If data recording link has udp ethernet sectings.
        /// Only supports by ADMA class!
        /// </summary>
        protected abstract UdpDataLinkSetting GetUDPDataLinkSettings();

        /// <summary>
        /// Process the data.
        /// </summary>
        /// <param name="receivedData"></param>
        protected abstract void DataProcessing(ReceivedData receivedData);

        private void OnReinitReceivingChain()
        {
            ReinitReceivingChain(this, EventArgs.Empty);
        }

        /// <summary>
        /// Register a DataSample callback. Specific implementaion in derrived class.
        /// </summary>
        /// <param name="callback">Method to call</param>
        /// <param name="channel">Spezific channel, not used.</param>
        /// <returns>the disposable registration token</returns>
        public abstract IDisposable RegisterDataSampleCallback(Action<DataSample> callback, uint channel = 0);

        private bool disposedValue;

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    // Unsubscribe first, so a link type change during teardown no longer rebuilds
                    // the chain.
                    Configuration.DataLinkTypeChanged -= Configuration_DataLinkTypeChanged;
                    DeInitDataChain();
                }

                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }

    /// <summary>
    /// Describes how a link is fed: its type, and for interlaced streams, the channel and the
    /// per-channel compare values.
    /// </summary>
    public class DataLinkConfiguration
    {
        private readonly Dictionary<uint, decimal> _compareTable = new Dictionary<uint, decimal>();
        public event EventHandler DataLinkTypeChanged = delegate { };


        /// <summary>
        /// reading data via ethernet (for playback)
        /// writing data via ethernet (sending data)
        /// already receiced raw data via udp ethernet (process, logging, interlacing)
        /// </summary>
        public DataLinkType DataLinkType { get; private set; }

        /// <summary>
        /// Datalink stream type. only single support attm.
        /// </summary>
        public DataLinkStreamType DataLinkStreamType { get; }

        /// <summary>
        /// Keys to lace stream. No keys if SingleChannel.
        /// </summary>
        public InterlacedChannelKeys ChannelKeys { get; }

        /// <summary>
        /// Channel to interlace.
        /// </summary>
        public uint ChannelToInterlace { get; }

        public DataLinkConfiguration(DataLinkType dataLinkType = DataLinkType.NONE,
                                     DataLinkStreamType dataLinkStreamType = DataLinkStreamType.Single,
                                     uint channelToInterlace = 0,
                                     InterlacedChannelKeys channelKeys = null)
        {
            this.DataLinkType = dataLinkType;
            this.DataLinkStreamType = dataLinkStreamType;
            this.ChannelKeys = channelKeys;

            if (this.DataLinkStreamType == DataLinkStreamType.Single)
            {
                // Single streams always use channel 0, whatever value is passed.
                ChannelToInterlace = 0;
            }
            else
            {
                ChannelToInterlace = channelToInterlace;
            }
        }

        /// <summary>
        /// No event is raised here. Call OnDataLinkTypeChanged afterwards for subscribed links to
        /// rebuild their chains.
        /// </summary>
        public void SetDataLinkType(DataLinkType dataLinkType)
        {
            DataLinkType = dataLinkType;
        }

        public void SetChannelCompareValue(uint channel, decimal value)
        {
            if (DataLinkStreamType == DataLinkStreamType.Single)
            {
                throw new WrongDataLinkStreamTypeException();
            }

            // Add or overwrite, so repeated calls for one channel keep the last value.
            if (!_compareTable.TryAdd(channel, value))
            {
                _compareTable[channel] = value;
            }
        }

        public decimal GetChannelCompareValue(uint channel)
        {
            if (DataLinkStreamType == DataLinkStreamType.Single)
            {
                throw new WrongDataLinkStreamTypeException();
            }

            if (_compareTable.TryGetValue(channel, out decimal value))
            {
                return value;
            }

            // An unknown channel yields 0.
            return decimal.Zero;
        }

        public uint GetChannelFromCompareValue(decimal compareValue)
        {
            // With no match, FirstOrDefault returns the default pair, so the result is 0, the same
            // as channel 0. When several channels share a value, the first in dictionary
            // enumeration wins. Unlike the other compare-value methods, the stream type is not
            // checked here.
            return _compareTable.FirstOrDefault(p => p.Value == compareValue).Key;
        }

        public void OnDataLinkTypeChanged()
        {
            DataLinkTypeChanged(this, EventArgs.Empty);
        }
    }

    public abstract class InterfaceDataLinkSetting
    {
        // Enable the data link.
        public bool Enabled { get; set; } = true;
    }
}
