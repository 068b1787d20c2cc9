/*
 * Turns UDP datagrams from an ADMA device into ACOM data samples and feeds them into the base data
 * link's output chain. The UDP endpoint is derived from the device's settings in use whenever the
 * base asks for it. A settings-applied event on the device rebuilds the receiving chain, and a
 * start-recording command resets the interpreter. Each packet is interpreted, dropped if that
 * fails, and otherwise posted to a buffer block linked to the output start block.
 */
using SelreBex;
using SelreBex.DataInterpretation;
using SelreBex.DataInterpretation.ACOM;
using SelreBex.DeviceSettingsIO;
using SelreBex.HWInterfaceTracing.GenericSpecification;
using SelreBex.Logging;
using LoggerEngine.DAQCore.DataWriting;
using LoggerEngine.DAQCore.Devices.ADMA;
using System;
using System.Threading.Tasks.Dataflow;

namespace LoggerEngine.DAQCore.Devices.ACOM.DataLink
{
	public class AcomDataLink : DataLink<AcomDataSample>
	{
		/// <summary>
		/// Flag mask of the ADMA interfaces that count as Ethernet; ExtractUDPSettings refuses any
		/// send interface not contained in it.
		/// </summary>
		private const ADMAInterface EthernetInterfaces = ADMAInterfaceGroups._admaEthernetInterfaces;

		public AdmaDevice ADMADevice { get; internal set; }

		/// <summary>
		/// One interpreter lives as long as the link, so any state it carries between packets lasts
		/// until a start-recording command resets it.
		/// </summary>
		private readonly AcomInterpreter acomInterpreter = new AcomInterpreter();

		/// <summary>
		/// Samples are buffered here and forwarded to the base's outputStartBlock; the link handle
		/// is kept so Dispose can cut the connection.
		/// </summary>
		private readonly BufferBlock<AcomDataSample> dataPackageCollectorBlock;
		private IDisposable? dataPackageCollectorBlockLink;

		public AcomDataLink(AdmaDevice adma, DataLinkConfiguration dataLinkConfiguration, MainOperations mainOps) : base(adma, dataLinkConfiguration, mainOps)
		{
			ADMADevice = adma;

			dataPackageCollectorBlock = new BufferBlock<AcomDataSample>();
			dataPackageCollectorBlockLink = dataPackageCollectorBlock.LinkTo(outputStartBlock);


			// If the chain is rebuilt while the UDP setting is enabled but no receiving module
			// exists, the expected endpoint is logged as an error.
			ReinitReceivingChain += (s, e) =>
			{
				if (receivingModule == null && interfaceDataLinkSetting != null && interfaceDataLinkSetting.Enabled)
				{

					if (interfaceDataLinkSetting is UdpDataLinkSetting udpSettings)
					{
						MessageLogger.Log(
							$"{ADMADevice.ID}",
							$"[{ADMADevice.GetDeviceID()}] Receiving Module not existing or ADMA not connected.\r\n" +
							$"LinkName: Acom\r\n" +
							$"IP: {udpSettings.DestinationSetting.IP}\r\n" +
							$"Port: {udpSettings.DestinationSetting.Port}\r\n" +
							$"Broadcast: {udpSettings.DestinationSetting.Broadcast}",
							MessageType.Error);
					}
				}
			};

			InitDataChain();

			// resubscribe all events on device events
			ADMADevice.DeviceSettingsApplied += ADMADevice_DeviceSettingsApplied;
			mainOps.DAQOperations.RecorderOperations.InternalRecordCommandOccured += RecorderOperations_InternalRecordCommandOccured;
		}

		private void ADMADevice_DeviceSettingsApplied(object sender, EventArgs e)
		{
			ReInitDataReceivingChain();
		}

		private void RecorderOperations_InternalRecordCommandOccured(object sender, RecordCommandEventArgs e)
		{
			if (e.Command == RecordingCommand.StartRecording)
			{
				acomInterpreter.ResetInterpreter();
			}
		}

		/// <summary>
		/// Wraps the interpreter so that any exception becomes a logged error and a null result,
		/// which DataProcessing treats as a failed packet.
		/// </summary>
		private AcomDataSample DataInterpretation(ReceivedData receivedData)
		{
			AcomDataSample? dataSample = null;

			try
			{
				dataSample = acomInterpreter.CreateDataSample(receivedData);

			}
			catch (Exception e)
			{
				MessageLogger.Log(string.Empty, "Acom interpretation error\r\nException:" + e.Message + "\r\nStackTRace" + e.StackTrace, MessageType.Error);
			}

			return dataSample;
		}

		/// <summary>
		/// Returns null when no settings are in use, when ADMAnet settings are absent, or when data
		/// is sent over an interface outside EthernetInterfaces.
		/// </summary>
		private UdpDataLinkSetting? ExtractUDPSettings()
		{
			UdpDataLinkSetting? udpSetting = null;

			if (ADMADevice.SettingsInUse == null)
			{
				return udpSetting;
			}

			MessageLogger.Log($"{ADMADevice.ID}", "[" + ADMADevice.GetDeviceID() + "] Collect link settings Acom", MessageType.Debug);

			var admaOutSetting = ADMADevice.SettingsInUse.ADMAnetSettings;

			if (admaOutSetting != null)
			{
				// Default local port, replaced by the ACOM interface's source port only when the
				// device prefix starts with the ACOM prefix and that interface exists.
				var sourcePort = 5001;

				if (ADMADevice.Präfix.StartsWith(ADMADevice.acomPräfix) && ADMADevice.acomInterface != null)
				{
					sourcePort = ADMADevice.acomInterface.SourcePort;
				}

				udpSetting = new UdpDataLinkSetting()
				{
					Enabled = admaOutSetting.DataOutputEnabled,
					SourceSetting = new ETHSpecification()
					{
						Port = sourcePort,
					},

					DestinationSetting = new ETHSpecification()
					{
						IP = admaOutSetting.DestinationIP,
						Port = admaOutSetting.DestinationPort,
					},
				};

				// The setting object is already built at this point, but it is discarded when the
				// send interface is not an Ethernet one.
				if (!EthernetInterfaces.HasFlag(admaOutSetting.SendViaInterface))
				{
					MessageLogger.Log($"{ADMADevice.ID}", "[" + ADMADevice.GetDeviceID() + "] Acom not configured sending data via ethernet port.", MessageType.Warning);
					return null;
				}

				// Source IP and mask come from the Ethernet interface the device sends through;
				// the destination reuses that same mask.
				udpSetting.SourceSetting.IP = ADMADevice.SettingsInUse.EthernetSettings.GetEthernetInterfaceSetting(admaOutSetting.SendViaInterface).IP;
				udpSetting.SourceSetting.Mask = ADMADevice.SettingsInUse.EthernetSettings.GetEthernetInterfaceSetting(admaOutSetting.SendViaInterface).Mask;

				udpSetting.DestinationSetting.Mask = ADMADevice.SettingsInUse.EthernetSettings.GetEthernetInterfaceSetting(admaOutSetting.SendViaInterface).Mask;

				return udpSetting;
			}

			return null;
		}

		/// <summary>
		/// A failed interpretation is logged only once, guarded by dataInterpretationFailureFired,
		/// and that packet is dropped.
		/// </summary>
		protected override void DataProcessing(ReceivedData receivedData)
		{
			var dataSample = DataInterpretation(receivedData);
			if (dataSample == null)
			{
				if (!dataInterpretationFailureFired)
				{
					MessageLogger.Log($"{Device.ID}", $"[{Device.GetDeviceID()}] ACOM: Not possible to interpretate DataSample.", MessageType.Error);
					dataInterpretationFailureFired = true;
				}

				return;
			}

			dataPackageCollectorBlock.Post(dataSample);
		}

		protected override UdpDataLinkSetting? GetUDPDataLinkSettings()
		{
			return ExtractUDPSettings();
		}

		#region IDisposable Support
		private bool disposedValue = false;

		/// <summary>
		/// Unsubscribes both event handlers and unlinks the collector block before calling the base
		/// Dispose; calls after the first do nothing.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (!disposedValue)
			{
				if (disposing)
				{
					ADMADevice.DeviceSettingsApplied -= ADMADevice_DeviceSettingsApplied;
					mainOps.DAQOperations.RecorderOperations.InternalRecordCommandOccured -= RecorderOperations_InternalRecordCommandOccured;
					dataPackageCollectorBlockLink?.Dispose();
					dataPackageCollectorBlockLink = null;

					// Call Dispose of Base class
					base.Dispose(disposing);
				}

				disposedValue = true;
			}
		}
		#endregion
	}
}
