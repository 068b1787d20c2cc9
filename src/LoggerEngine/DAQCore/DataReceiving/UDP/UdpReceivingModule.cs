/*
 * Listens on one UDP socket and fans each received datagram out to any number of registered
 * dataflow targets. The constructor clones the settings, binds the socket in the requested mode
 * and, only when binding succeeded, starts a background loop that posts every datagram with its
 * sender to a BroadcastBlock. Targets are linked to that block through Register and unlinked
 * through DeRegister, and each gets its own clone of a datagram. Dispose cancels the loop, waits
 * for it, unlinks all targets and then closes the socket.
 */
using SelreBex;
using SelreBex.DataInterpretation;
using SelreBex.HWInterfaceTracing.GenericSpecification;
using SelreBex.Logging;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Threading.Tasks.Dataflow;

namespace LoggerEngine.DAQCore.DataReceiving.UDP
{
    public class UdpReceivingModule : IDataReceivingModule, IDisposable
    {
        private readonly MainOperations _mainOperations;
        private UdpClient _udpClient;
        /// <summary>
        /// Private clone of the caller's settings, so later changes to the caller's object do not
        /// move the reported addresses or port.
        /// </summary>
        private readonly ETHSpecification _settings;
        public NetworkAddress UsedAddress { get; private set; }
        public IPAddress LocalBroadcast  { get { return _settings.Broadcast; } }
        public IPAddress LocalIPAddress  { get { return _settings.IP;        } }
        public IPAddress LocalSubnet     { get { return _settings.Mask;      } }
        public int       LocalPort       { get { return _settings.Port;      } }

        /// <summary>
        /// Set only by InitUDPClient: Open on success, Occupied when the address is already in use,
        /// NotInitialised on any other failure.
        /// </summary>
        public ReceivingModuleState ModuleState { get; private set; } = ReceivingModuleState.NotInitialised;
        public InterfaceType InterfaceType { get; } = InterfaceType.ETH;

        public InterfaceProtokoll ProtokollType { get; } = InterfaceProtokoll.UDP;

        private readonly Task _receivingTask;
        private readonly CancellationTokenSource _cancellation = new CancellationTokenSource();
        private readonly BroadcastBlock<ReceivedUdpData> _broadcastBlock;
        /// <summary>
        /// Maps each registered target to the link returned by LinkTo, so DeRegister and Dispose
        /// can cut exactly that link.
        /// </summary>
        private readonly Dictionary<ITargetBlock<ReceivedUdpData>, IDisposable> _links = new Dictionary<ITargetBlock<ReceivedUdpData>, IDisposable>();

        public UdpReceivingModule(ETHSpecification settings, MainOperations mainOperations, NetworkAddress useAddress = NetworkAddress.IP)
        {
            this._mainOperations = mainOperations;
            this._settings = settings.DeepClone() as ETHSpecification;
            this.UsedAddress = useAddress;
            // The clone function gives each linked target its own copy of a datagram, so one
            // consumer cannot alter the bytes another one sees.
            this._broadcastBlock = new BroadcastBlock<ReceivedUdpData>(x => x.DeepClone() as ReceivedUdpData);
            this.InitUDPClient();

            // When binding failed no receive loop is started and _receivingTask stays null, which
            // Dispose allows for.
            if (this.ModuleState == ReceivingModuleState.Open)
                this._receivingTask = Task.Run(() => this.ReceiveContinuousAsync(_cancellation.Token), _cancellation.Token);
        }

        /// <summary>
        /// Registering the same target twice keeps the single existing link. The types line up
        /// through dataflow variance: the block is offered as a source of ReceivedData, and the
        /// target converts to the dictionary's ReceivedUdpData key type.
        /// </summary>
        public void Register(ITargetBlock<ReceivedData> observer)
        {
            if (!_links.ContainsKey(observer))
                _links.Add(observer, ((ISourceBlock<ReceivedData>)_broadcastBlock).LinkTo(observer));
        }

        public void DeRegister(ITargetBlock<ReceivedData> observer)
        {
            if (_links.ContainsKey(observer))
            {
                _links[observer].Dispose();
                _links.Remove(observer);
            }
        }

        /// <summary>
        /// Tells whether this module serves the given interface settings; non-Ethernet settings
        /// never match and the port must be equal. On Linux a module whose broadcast equals its IP
        /// is compared on the broadcast only; otherwise the requested IP may equal either the
        /// module's IP or its broadcast. Any other operating system yields false.
        /// </summary>
        public bool Equals(InterfaceSpecification settings)
        {

            if (settings.InterfaceType != InterfaceType.ETH) 
                return false;
            switch (_mainOperations.Enviroment.OperatingSystem)
            {
                case OSType.WINDOWS:
                    if (this._settings.Port != (settings as ETHSpecification).Port) return false;
                    if (this._settings.IP.Equals((settings as ETHSpecification).IP)) return true;
                    if (this._settings.Broadcast.Equals((settings as ETHSpecification).IP)) return true;
                    break;
                case OSType.LINUX:
                    if (this.LocalBroadcast.Equals(this.LocalIPAddress))
                    {
                        if (this._settings.Port != (settings as ETHSpecification).Port) return false;
                        if (this._settings.Broadcast.Equals((settings as ETHSpecification).IP)) return true;
                    }
                    else
                    {
                        if (this._settings.Port != (settings as ETHSpecification).Port) return false;
                        if (this._settings.IP.Equals((settings as ETHSpecification).IP)) return true;
                        if (this._settings.Broadcast.Equals((settings as ETHSpecification).IP)) return true;
                    }
                    break;
            }
            return false;
        }

        /// <summary>
        /// Binds the socket according to UsedAddress: to the interface IP, to the broadcast
        /// address, or to the port alone on any local address.
        /// </summary>
        private void InitUDPClient()
        {
            try
            {
                switch (this.UsedAddress)
                {
                    case NetworkAddress.IP:
                        _udpClient = new UdpClient(new IPEndPoint(LocalIPAddress, LocalPort));
                        break;
                    case NetworkAddress.Broadcast:
                        _udpClient = new UdpClient(new IPEndPoint(LocalBroadcast, LocalPort));
                        break;
                    case NetworkAddress.PortOnly:
                        _udpClient = new UdpClient(LocalPort);
                        break;
                }
                // These settings are inside the try, so a failure here also keeps the module out
                // of the Open state.
                _udpClient.Client.ReceiveTimeout = 2000;
                _udpClient.Client.ReceiveBufferSize = int.MaxValue;
            }
            catch (SocketException e)
            {
                ModuleState = e.SocketErrorCode == SocketError.AddressAlreadyInUse ? ReceivingModuleState.Occupied : ReceivingModuleState.NotInitialised;
                return;
            }
            catch (Exception)
            {
                ModuleState = ReceivingModuleState.NotInitialised;
                return;
            }
            ModuleState = ReceivingModuleState.Open;
        }

        private void DeinitUDPClient()
        {
            _udpClient?.Client.Close();
            _udpClient?.Dispose();
            _udpClient = null;
        }

        /// <summary>
        /// Receives until the token is cancelled and posts each datagram with the sender's address
        /// and port. A SocketException skips to the next receive; cancellation, disposal of the
        /// socket or any other exception ends the loop without reporting.
        /// </summary>
        private async Task ReceiveContinuousAsync(CancellationToken token)
        {
            try
            {
                while (!token.IsCancellationRequested)
                {
                    if (_udpClient == null)
                        return;
                    UdpReceiveResult result;
                    try
                    {
                        result = await _udpClient.ReceiveAsync(token).ConfigureAwait(false);
                    }
                    catch (SocketException)
                    {
                        continue; // e.g. connection reset after an unreachable reply: the socket goes on receiving
                    }
                    IPEndPoint remote = result.RemoteEndPoint;
                    // Post hands the datagram to the BroadcastBlock without waiting for the
                    // registered targets to process it.
                    _broadcastBlock.Post(new ReceivedUdpData(result.Buffer) { SourceIP = remote.Address, SourcePort = remote.Port });
                }
            }
            catch (OperationCanceledException) { }
            catch (ObjectDisposedException) { }
            catch (Exception)    { }
        }

        #region IDisposable Support
        private bool disposedValue = false;

        /// <summary>
        /// Order matters: the loop is cancelled and awaited before the links are cut and the socket
        /// closed, so no receive is still running on a disposed client. Later calls do nothing once
        /// disposedValue is set.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposedValue)
            {
                if (disposing)
                {
                    this._cancellation.Cancel();
                    this._receivingTask?.Wait();

                    this._receivingTask?.Dispose();
                    this._cancellation.Dispose();
                    foreach (var l in _links)
                        l.Value.Dispose();
                    _links.Clear();
                    DeinitUDPClient();
                }

                this.disposedValue = true;
            }
        }

        public void Dispose() { this.Dispose(true); }
        #endregion
    }
}
