/*
 * Keeps a registry of UDP receiving modules, creating one per requested local address and port or
 * handing back one that already serves the request. Each request first refreshes the list of
 * Ethernet interfaces and disposes modules whose interface IP has disappeared. It then looks for a
 * tracked module that matches, and only then creates a new one from the matching interface's
 * settings. The Linux and Windows variants differ in the binding mode they choose for broadcast
 * requests and in how they treat a module that did not open. All address comparisons are made on
 * the text form of the addresses.
 */
using SelreBex.HWInterfaceTracing;
using SelreBex.HWInterfaceTracing.GenericSpecification;
using SelreBex.Logging;
using LoggerEngine.DAQCore.DataReceiving.UDP;
using System;
using System.Collections.Generic;
using System.Linq;

namespace LoggerEngine.DAQCore.DataReceiving
{
    /// <summary>
    /// Base class holding the tracer, the tracked modules and the last interface snapshot; derived
    /// classes build GetUDPReceivingModule on top of the two protected helpers.
    /// </summary>
    internal abstract class ReceivingModuleOperations
    {
        protected HWInterfaceTracer _hwInterfaceTracer = HWInterfaceTracer.Instance;
        /// <summary>
        /// Modules removed from this list by RefreshUDPInformations are disposed at the same time.
        /// </summary>
        protected List<UdpReceivingModule> _udpReceivingModules = new List<UdpReceivingModule>();
        /// <summary>
        /// Snapshot of the interfaces taken at the last refresh; ToList copies only the references,
        /// so its elements are shared with the tracer and must be cloned before they are changed.
        /// </summary>
        protected List<ETHSpecification> _udpExistingSpecifications;

        /// <summary>
        /// Refreshes the tracer once so the snapshot is filled before the first request arrives.
        /// </summary>
        protected ReceivingModuleOperations()
        {
            _hwInterfaceTracer.RefershInterfaces();
            _udpExistingSpecifications = _hwInterfaceTracer.ETHInterfaces.ToList();
        }

        public abstract UdpReceivingModule GetUDPReceivingModule(ETHSpecification settings);

        /// <summary>
        /// Rescans the interfaces and drops every module whose local IP no longer belongs to any
        /// interface. Each module is created from a cloned interface specification, so broadcast
        /// and port-only modules also carry their interface IP and are checked in the same way.
        /// </summary>
        protected void RefreshUDPInformations()
        {
            _hwInterfaceTracer.RefershInterfaces();
            _udpExistingSpecifications = _hwInterfaceTracer.ETHInterfaces.ToList();

            // Modules are collected first and removed afterwards, because removing from a List
            // while a foreach runs over it throws InvalidOperationException.
            List<UdpReceivingModule> toDelete = new List<UdpReceivingModule>();  
            foreach (var existingModule in _udpReceivingModules)
            {
                bool interfaceExists = false;
                foreach (var ethSpec in _udpExistingSpecifications)
                {
                    if ($"{ethSpec.IP}" == $"{existingModule.LocalIPAddress}")
                    {
                        interfaceExists = true;
                        break;
                    }
                }
                if (!interfaceExists)
                    toDelete.Add(existingModule);
            }

            // Dispose stops the module's receive loop and closes its socket before the module
            // leaves the list.
            foreach (var m in toDelete)
            {
                m.Dispose();
                _udpReceivingModules.Remove(m);
            }
        }

        protected UdpReceivingModule GetRunningModule(ETHSpecification settings)
        {
            foreach (var module in _udpReceivingModules)
            {
                if (module.LocalPort != settings.Port)
                    continue;
                switch (module.UsedAddress)
                {
                    case NetworkAddress.IP:
                        if ($"{module.LocalIPAddress}" == $"{settings.IP}") return module;
                        if ($"{module.LocalBroadcast}" == $"{settings.IP}") return module;
                        break;
                    case NetworkAddress.Broadcast:
                        if ($"{module.LocalBroadcast}" == $"{settings.IP}") return module;
                        break;
                    case NetworkAddress.PortOnly:
                        if ($"{module.LocalBroadcast}" != $"{settings.IP}") 
                            if ($"{settings.IP}" != "255.255.255.255")
                                break;
                        return module;
                }
            }
            return null;
        }
    }

    /// <summary>
    /// Linux variant: binds to the interface IP on an exact IP match, and to the broadcast address
    /// when the request names an interface's broadcast with the same mask.
    /// </summary>
    internal class ReceivingModuleOperationsLinux : ReceivingModuleOperations
    {
        private readonly MainOperations _mainOperations;
        public ReceivingModuleOperationsLinux(MainOperations mainOperations) { this._mainOperations = mainOperations; }
        public override UdpReceivingModule GetUDPReceivingModule(ETHSpecification settings)
        {
            MessageLogger.Log(string.Empty, "Return/Init Receiving Module (Linux)", MessageType.Debug);
            // The refresh comes first so that a module for a vanished interface is disposed rather
            // than handed out again.
            RefreshUDPInformations();
            UdpReceivingModule module = GetRunningModule(settings);
            if (module != null)
            {
                MessageLogger.Log(string.Empty, $"Returning existing UDP Module IP:{module.LocalIPAddress} Port:{module.LocalPort}", MessageType.Debug);
                return module;
            }

            // The first interface in list order that matches on IP, or on broadcast with an equal
            // mask, decides the result; if none matches, null is returned.
            foreach (var ethSpec in _udpExistingSpecifications)
            {
                if ($"{ethSpec.IP}" == $"{settings.IP}")
                {
                    // Cloned so that setting the requested port does not change the interface
                    // entry shared with the tracer.
                    ETHSpecification moduleSettings = ethSpec.DeepClone() as ETHSpecification;
                    moduleSettings.Port = settings.Port;
                    UdpReceivingModule m = null;
                    try
                    {
                        m = new UdpReceivingModule(moduleSettings, _mainOperations, NetworkAddress.IP);
                    }
                    catch (Exception ex)
                    {
                        MessageLogger.Log(string.Empty, $"Can't open UDP Client\r\nIP: {ethSpec.IP}\r\nBroadcast:{ethSpec.Broadcast}\r\n{ex.Message}\r\n{ex.StackTrace}", MessageType.Debug);
                        // A constructor failure is logged and ends the request with null, without
                        // trying further interfaces.
                        return null;
                    }
                    // The module is tracked whatever ModuleState it ended in.
                    _udpReceivingModules.Add(m);
                    return m;
                }
                else if ($"{ethSpec.Broadcast}" == $"{settings.IP}")   // Also save if no IP, but mask is the same
                {
                    // With a different mask this interface is skipped and the loop moves on to the
                    // next one.
                    if ($"{ethSpec.Mask}" == $"{settings.Mask}")
                    {
                        ETHSpecification moduleSettings = ethSpec.DeepClone() as ETHSpecification;
                        moduleSettings.Port = settings.Port;
                        var modRec = new UdpReceivingModule(moduleSettings, _mainOperations, NetworkAddress.Broadcast);
                        _udpReceivingModules.Add(modRec);
                        MessageLogger.Log(string.Empty, $"Creating and returning new UDP Module IP (Broadcast):{modRec.LocalIPAddress} Port:{modRec.LocalPort}", MessageType.Debug);
                        return modRec;
                    }
                }
            }
            return null;
        }
    }

    /// <summary>
    /// Windows variant: like the Linux one, but a broadcast or limited-broadcast request gets a
    /// port-only module, and an IP-bound module is tracked only when its socket opened.
    /// </summary>
    internal class ReceivingModuleOperationsWindows : ReceivingModuleOperations
    {
        private readonly MainOperations _mainOperations;
        public ReceivingModuleOperationsWindows(MainOperations mainOperations) { this._mainOperations = mainOperations; }
        public override UdpReceivingModule GetUDPReceivingModule(ETHSpecification settings)
        {
            MessageLogger.Log(string.Empty, "Return/Init Receiving Module (Windows)", MessageType.Debug);
            RefreshUDPInformations();
            UdpReceivingModule module = GetRunningModule(settings);
            if (module != null)
            {
                MessageLogger.Log(string.Empty, $"Returning existing UDP Module [Mode: {module.UsedAddress}]  IP:{module.LocalIPAddress} Broadcast: {module.LocalBroadcast} Port:{module.LocalPort}", MessageType.Debug);
                return module;
            }

            foreach (var ethSpec in _udpExistingSpecifications)
            {
                if ($"{ethSpec.IP}" == $"{settings.IP}")
                {
                    ETHSpecification moduleSettings = ethSpec.DeepClone() as ETHSpecification;
                    moduleSettings.Port = settings.Port;

                    UdpReceivingModule m = null;
                    try
                    {
                        m = new UdpReceivingModule(moduleSettings, _mainOperations, NetworkAddress.IP);
                    }
                    catch (Exception ex)
                    {
                        MessageLogger.Log(string.Empty, $"Can't open UDP Client\r\nIP: {moduleSettings.IP}\r\nBroadcast:{moduleSettings.Broadcast}\r\n{ex.Message}\r\n{ex.StackTrace}", MessageType.Debug);
                        return null;
                    }
                    // An occupied module is logged and returned but not tracked, so the next
                    // request for the same address tries to bind again; a module left
                    // NotInitialised is returned untracked without a log entry, and neither has a
                    // running receive loop.
                    if (m.ModuleState == ReceivingModuleState.Occupied)
                    {
                        MessageLogger.Log(string.Empty, $"Can't open UDP Client\r\nIP: {moduleSettings.IP}\r\nBroadcast:{moduleSettings.Broadcast}\r\nUDP Client is already in use.", MessageType.Error);
                    }
                    else if (m.ModuleState == ReceivingModuleState.Open)
                    {
                        _udpReceivingModules.Add(m);
                        MessageLogger.Log(string.Empty, $"Creating and returning new UDP Module [Mode: {m.UsedAddress}] IP:{m.LocalIPAddress} Broadcast: {m.LocalBroadcast} Port:{m.LocalPort}", MessageType.Debug);
                    }
                    return m;
                }
                else if ($"{ethSpec.Broadcast}" == $"{settings.IP}")   // Also save if no IP, but mask is the same
                {
                    if ($"{ethSpec.Mask}" == $"{settings.Mask}")
                    {
                        ETHSpecification moduleSettings = ethSpec.DeepClone() as ETHSpecification;
                        moduleSettings.Port = settings.Port;
                        // Port-only binding listens on the port on all local addresses, so the
                        // interface's own addresses serve only for matching and logging.
                        var modRec = new UdpReceivingModule(moduleSettings, _mainOperations, NetworkAddress.PortOnly);
                        _udpReceivingModules.Add(modRec);
                        MessageLogger.Log(string.Empty, $"Creating and returning new UDP Module IP [Mode: {modRec.UsedAddress}]:{modRec.LocalIPAddress} Broadcast: {modRec.LocalBroadcast} Port:{modRec.LocalPort}", MessageType.Debug);
                        return modRec;
                    }
                }
                else if ($"{settings.IP}" == $"255.255.255.255")
                {
                    ETHSpecification moduleSettings = ethSpec.DeepClone() as ETHSpecification;
                    moduleSettings.Port = settings.Port;
                    var modRec = new UdpReceivingModule(moduleSettings, _mainOperations, NetworkAddress.PortOnly);
                    _udpReceivingModules.Add(modRec);
                    MessageLogger.Log(string.Empty, $"Creating and returning new UDP Module IP [Mode: {modRec.UsedAddress}]:{modRec.LocalIPAddress} Broadcast: {modRec.LocalBroadcast} Port:{modRec.LocalPort}", MessageType.Debug);
                    return modRec;
                }
            }
            return null;
        }
    }
}
