/*
 * Tracks reception statistics for every data link of one ADMA device: bytes, packet counts and
 * rates per link and channel, plus an estimate of lost ADMAnet packets. The constructor registers
 * a callback on each existing link, once per channel key for multi-stream links, and creates a
 * matching PackageCounter for it. Each sample increments the general counter and the counter for
 * its link. A one-second timer turns the accumulated sums into per-second rates. Record commands
 * and applied settings reset the counters, and applied settings also fix the expected ADMAnet
 * sample period.
 */
using SelreBex;
using SelreBex.DataInterpretation.ACOM;
using SelreBex.DataInterpretation.ADMA;
using SelreBex.DataInterpretation.GNSS;
using SelreBex.Logging;
using LoggerEngine.DAQCore.DataWriting;
using System;
using System.Collections.Generic;
using System.Linq;

namespace LoggerEngine.DAQCore.Devices.ADMA
{
	public class ADMAReceivingStateDataProcessing : IDisposable
	{
		private readonly MainOperations _mainOps;
		private readonly DAQOperations _daqOps;
		private readonly AdmaDevice _adma;

		private System.Threading.Timer _bytesReceivedTimer;

		#region Properties
		public PackageCounter GeneralPackageCounter { get; } = new PackageCounter();

		/// <summary>
		/// Estimated ADMAnet packets lost since the last reset; only DataProcessingLostPackages
		/// increases it.
		/// </summary>
		private decimal _packagesLost = 0M;
		public decimal PackagesLost
		{
			get { return _packagesLost; }
		}

		private readonly object _lockGeneralPackageCounter = new object();

		private readonly List<IDisposable> _linksDeRegister = new List<IDisposable>();

		/// <summary>
		/// Status counter and INS millisecond time of the previous ADMAnet sample; -1 means no
		/// valid previous sample, which disables loss detection for the next sample.
		/// </summary>
		private decimal _previousPackageCounter = -1;
		private decimal _previousADMATimestamp = -1;

		/// <summary>
		/// Expected ADMAnet sample period in milliseconds, set from the data rate when settings are
		/// applied; 0 disables loss detection.
		/// </summary>
		private decimal _admaTa = 0M;
		#endregion

		/// <summary>
		/// Lookups scan with a predicate on both fields, because InternalKey does not override
		/// equality and a new key instance would not match by reference.
		/// </summary>
		private readonly Dictionary<InternalKey, PackageCounter> packageCounters = new Dictionary<InternalKey, PackageCounter>();

		#region Init, Constructors

		public ADMAReceivingStateDataProcessing(MainOperations mainOps, AdmaDevice adma)
		{
			_mainOps = mainOps;
			_daqOps = _mainOps.DAQOperations;
			_adma = adma;

			_adma.DeviceSettingsApplied += _adma_DeviceSettingsApplied;
			_daqOps.RecorderOperations.InternalRecordCommandOccured += RecOperations_RecordCommandOccured;

			var linkIDs = new List<ADMADataLinkID>(10)
			{
				ADMADataLinkID.ADMAnet,
				ADMADataLinkID.AddOnBraking,
				ADMADataLinkID.AddOnDelta,
				ADMADataLinkID.AddOnMultiDelta,
				ADMADataLinkID.AddOnLatDev,
				ADMADataLinkID.TargetData,
				ADMADataLinkID.SRData,
				ADMADataLinkID.GNSSRawData,
				ADMADataLinkID.ACOM,
				ADMADataLinkID.ADMADebug
			};

			// Links the device lacks are skipped, so no counter exists for them and their samples
			// are not counted per link.
			foreach (var linkID in linkIDs)
			{
				var dataLink = _adma.GetDataLink(linkID);

				if (dataLink == null)
				{
					continue;
				}

				System.IDisposable? disp = null;
				// Single-stream links get one callback and counter under channel key 0; other
				// links get one of each for every configured channel key. Every registration
				// handle is kept for Dispose.
				if (dataLink.Configuration.DataLinkStreamType == DataLinkStreamType.Single)
				{
					disp = dataLink.RegisterDataSampleCallback(s => { DataProcessingADMASample(s); }, 0);
					packageCounters.Add(new InternalKey { ADMADataLinkID = linkID, ChannelKey = 0 }, new PackageCounter());
				}
				else
				{
					dataLink.Configuration.ChannelKeys.GetChannelKeys().ForEach(key =>
					{
						var keyDisp = dataLink.RegisterDataSampleCallback(s => { DataProcessingADMASample(s); }, key);
						packageCounters.Add(new InternalKey { ADMADataLinkID = linkID, ChannelKey = key }, new PackageCounter());

						if (keyDisp != null)
						{
							_linksDeRegister.Add(keyDisp);
						}
					});
				}

				if (disp != null)
				{
					_linksDeRegister.Add(disp);
				}
			}

			SetBytesReceivedTimer();
		}

		#endregion

		#region Methods
		/// <summary>
		/// Called on every record command and after device settings are applied.
		/// </summary>
		public void ResetCounter()
		{
			ResetPackageCounter();
			ResetPackageCounterLost();
		}

		#region Reset package counter
		public void ResetPackageCounter()
		{
			GeneralPackageCounter.ResetData();

			foreach (var packageCounter in packageCounters.Values)
			{
				packageCounter.ResetData();
			}
		}

		public void ResetPackageCounterLost()
		{
			_packagesLost = 0M;
			_previousPackageCounter = -1;
			_previousADMATimestamp = -1;
		}
		#endregion

		/// <summary>
		/// Returns null when no counter was created for that link and channel key.
		/// </summary>
		public PackageCounter GetPackageCounter(ADMADataLinkID dataLinkID, uint channelKey = 0)
		{
			return packageCounters
				.FirstOrDefault(z => z.Key.ADMADataLinkID == dataLinkID && z.Key.ChannelKey == channelKey).Value;
		}
		#endregion

		#region Private methods
		/// <summary>
		/// Due time and period are both 1000 ms, so FreqHz is packets per second and
		/// kBytesReceivedPerSecond is bytes per second divided by 1000.
		/// </summary>
		private void SetBytesReceivedTimer()
		{
			_bytesReceivedTimer = new System.Threading.Timer((object? x) =>
			{
				lock (_lockGeneralPackageCounter)
				{
					GeneralPackageCounter.CalcData();

					foreach (var packageCounter in packageCounters.Values)
					{
						packageCounter.CalcData();
					}
				}
			}, null, 1000, 1000);
		}

		/// <summary>
		/// ADMA samples are routed by format ID, ACOM and GNSS samples to their fixed links. ADMA
		/// and ACOM samples also count toward the general counter, GNSS samples do not. Only
		/// ADMAnet samples feed the loss estimate, and exceptions in the ADMA branch are logged and
		/// swallowed.
		/// </summary>
		private void DataProcessingADMASample(SelreBex.DataInterpretation.DataSample dataSample)
		{
			if (dataSample is ADMADataSample admaSample)
			{
				try
				{
					GeneralPackageCounter.AddData(dataSample.RawData.ReceivedBytes.Count, 1);

					switch (admaSample.FormatID)
					{
						case FormatID.ADMAnet:
							DataProcessingADMALink(ADMADataLinkID.ADMAnet, admaSample);
							DataProcessingLostPackages(admaSample);
							break;

						case FormatID.AddOnBraking:
							DataProcessingADMALink(ADMADataLinkID.AddOnBraking, admaSample);
							break;

						case FormatID.AddOnLatDev:
							DataProcessingADMALink(ADMADataLinkID.AddOnLatDev, admaSample);
							break;

						case FormatID.SRData:
							DataProcessingADMALink(ADMADataLinkID.SRData, admaSample);
							break;

						case FormatID.TargetData:
							DataProcessingADMALink(ADMADataLinkID.TargetData, admaSample);
							break;

						case FormatID.ADMADebug:
							DataProcessingADMALink(ADMADataLinkID.ADMADebug, admaSample);
							break;

						case FormatID.AddOnDelta:
							DataProcessingADMAAddOnDelta(admaSample);
							break;
					}
				}
				catch (Exception e)
				{
					MessageLogger.Log($"{_adma.ID}", $"[{_adma.GetDeviceID()}] Unknown exception ADMAReceivingStateDataProcessing\r\nException:{e.Message}\r\nStackTrace:{e.StackTrace}", MessageType.Error);
				}
			}
			else if (dataSample is AcomDataSample acomSample)
			{
				GeneralPackageCounter.AddData(dataSample.RawData.ReceivedBytes.Count, 1);

				DataProcessingADMALink(ADMADataLinkID.ACOM, dataSample);
			}
			else if (dataSample is GNSSDataSample gnssSample)
			{
				DataProcessingADMALink(ADMADataLinkID.GNSSRawData, dataSample);
			}
		}

		private void DataProcessingADMAAddOnDelta(ADMADataSample dataSample)
		{
			if (dataSample.FormatVersionUsed <= System.Version.Parse("7.0.0.0"))
			{
				DataProcessingADMALink(ADMADataLinkID.AddOnDelta, dataSample);
				return;
			}

			var interlacedLink = _adma.GetDataLink(ADMADataLinkID.AddOnMultiDelta) as AdmaDataLink;

			if (!dataSample.Contains(interlacedLink.Configuration.ChannelToInterlace))
			{
				return;
			}

			var compareVal = dataSample.GetChannel(interlacedLink.Configuration.ChannelToInterlace).Value;
			var channel = interlacedLink.Configuration.GetChannelFromCompareValue(compareVal);

			DataProcessingADMALink(ADMADataLinkID.AddOnMultiDelta, dataSample, channel);
		}

		/// <summary>
		/// Samples without a registered counter are silently ignored.
		/// </summary>
		private void DataProcessingADMALink(ADMADataLinkID id, SelreBex.DataInterpretation.DataSample dataSample, uint key = 0)
		{
			var packageCounter = packageCounters.FirstOrDefault(p => p.Key.ADMADataLinkID == id && p.Key.ChannelKey == key).Value;

			if(packageCounter == null)
			{
				return;
			}

			packageCounter.AddData(dataSample.RawData.ReceivedBytes.Count, 1);
		}

		/// <summary>
		/// Uses the 8-bit status counter, which wraps from 255 to 0, and the INS millisecond time.
		/// Detection runs only when a previous sample and a period exist, the no-GNSS-solution
		/// warning is not 1 and alignment status is 0.
		/// </summary>
		private void DataProcessingLostPackages(ADMADataSample sample)
		{
			if (_previousPackageCounter != -1 && _admaTa != 0M
				&& sample.GetChannel(ADMAnet.Error_and_Warning.Warn_GNSS_no_solution).Value != 1M
				&& sample.GetChannel(ADMAnet.Status.Status_Alignment).Value == 0M)
			{
				// Consecutive counter: a loss is assumed only when the time gap exceeds 254
				// periods, meaning the counter went round fully. At 100 Hz (10 ms), a gap of 2570
				// ms adds trunc(257 - 1) = 256.
				if ((_previousPackageCounter == 255 && sample.GetChannel(ADMAnet.Status.Status_Count).Value == 0M) || (_previousPackageCounter - sample.GetChannel(ADMAnet.Status.Status_Count).Value == -1M))
				{
					if (((sample.GetChannel(ADMAnet.INS_Time_UTC.INS_Time_msec).Value - _previousADMATimestamp) > (255 - 1) * _admaTa))
					{
						_packagesLost += Math.Truncate(((sample.GetChannel(ADMAnet.INS_Time_UTC.INS_Time_msec).Value - _previousADMATimestamp) / _admaTa) - 1M);

						MessageLogger.Log($"{_adma.ID}", $"[{_adma.GetDeviceID()}] Packages lost [1]: {_packagesLost}", MessageType.Error);
					}
				}
				else
				{
					// Counter jumped: the gap divided by the period, minus one, is added. At 100
					// Hz, a previous time of 1000 and a current time of 1040 add trunc(4 - 1) = 3.
					_packagesLost += Math.Truncate(((sample.GetChannel(ADMAnet.INS_Time_UTC.INS_Time_msec).Value - _previousADMATimestamp) / _admaTa) - 1M);
					MessageLogger.Log($"{_adma.ID}", $"[{_adma.GetDeviceID()}] Packages lost [2]: {_packagesLost}", MessageType.Error);
				}
			}

			// GPS week 0 or alignment status 1 clears the history; otherwise this sample becomes
			// the reference for the next one.
			if (sample.GetChannel(ADMAnet.INS_Time_UTC.INS_Time_Week).Value == 0M || sample.GetChannel(ADMAnet.Status.Status_Alignment).Value == 1M)
			{
				ResetPackageCounterLost();
			}
			else
			{
				_previousPackageCounter = sample.GetChannel(ADMAnet.Status.Status_Count).Value;
				_previousADMATimestamp = sample.GetChannel(ADMAnet.INS_Time_UTC.INS_Time_msec).Value;
			}
		}

		private void RecOperations_RecordCommandOccured(object sender, RecordCommandEventArgs e)
		{
			ResetCounter();
		}

		private void _adma_DeviceSettingsApplied(object sender, EventArgs e)
		{
			ResetCounter();

			// The period in ms is 1000 divided by the rate, e.g. 400 Hz gives 2.5. A rate not
			// listed keeps the previous period.
			switch (_adma.SettingsInUse.ADMAnetSettings.DataRate)
			{
				case SelreBex.DeviceSettingsIO.ADMADataRates.Hz_50:
					_admaTa = 20M;
					return;

				case SelreBex.DeviceSettingsIO.ADMADataRates.Hz_100:
					_admaTa = 10M;
					return;

				case SelreBex.DeviceSettingsIO.ADMADataRates.Hz_200:
					_admaTa = 5M;
					return;

				case SelreBex.DeviceSettingsIO.ADMADataRates.Hz_250:
					_admaTa = 4M;
					return;

				case SelreBex.DeviceSettingsIO.ADMADataRates.Hz_400:
					_admaTa = 2.5M;
					return;

				case SelreBex.DeviceSettingsIO.ADMADataRates.Hz_500:
					_admaTa = 2M;
					return;

				case SelreBex.DeviceSettingsIO.ADMADataRates.Hz_1000:
					_admaTa = 1M;
					return;
			}
		}
		#endregion

		#region IDisposable Support
		private bool disposedValue = false;

		/// <summary>
		/// Unsubscribes the events, stops the timer and releases every callback registration.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (!disposedValue)
			{
				if (disposing)
				{
					_daqOps.RecorderOperations.InternalRecordCommandOccured -= RecOperations_RecordCommandOccured;
					_adma.DeviceSettingsApplied -= _adma_DeviceSettingsApplied;

					_bytesReceivedTimer.Dispose();

					foreach (var link in _linksDeRegister)
					{
						link?.Dispose();
					}
				}

				disposedValue = true;
			}
		}

		// dieser Code wird hinzugefügt, um das Dispose-Muster richtig zu implementieren.
		public void Dispose()
		{
			// Ändern Sie diesen Code nicht. Fügen Sie Bereinigungscode in Dispose(bool disposing) weiter oben ein.
			Dispose(true);
			GC.SuppressFinalize(this);
		}
		#endregion
	}

	internal class InternalKey
	{
		internal ADMADataLinkID ADMADataLinkID { get; set; }

		internal uint ChannelKey { get; set; }
	}

	/// <summary>
	/// AddData sums bytes and packets, and CalcData publishes and zeroes the per-interval sums,
	/// while PackageCount keeps growing until ResetData. All three share one lock.
	/// </summary>
	public class PackageCounter
	{
        private readonly object lockCalculation = new object();

		/// <summary>
		/// True once at least one packet arrived during the last timer interval.
		/// </summary>
		public bool ReceivingData => FreqHz > 0;
		public decimal PackageCount { get; private set; } = 0;
		public decimal kBytesReceivedPerSecond { get; private set; } = 0;

		public decimal FreqHz { get; private set; } = 0;

		private int packageBytesReceived = 0;
		private int packageCounterPerSecond = 0;

		internal void AddData(int packageBytesReceived, int packageCounterPerSecond)
		{
			lock (lockCalculation)
			{
				this.packageBytesReceived += packageBytesReceived;
				this.packageCounterPerSecond += packageCounterPerSecond;
				PackageCount += packageCounterPerSecond;
			}
		}

		internal void CalcData()
		{
			lock (lockCalculation)
			{
				kBytesReceivedPerSecond = (decimal)packageBytesReceived / 1000M;
				packageBytesReceived = 0;

				FreqHz = (decimal)packageCounterPerSecond;
				packageCounterPerSecond = 0;
			}
		}

		internal void ResetData()
		{
			lock (lockCalculation)
			{
				packageBytesReceived = 0;
				packageCounterPerSecond = 0;
				PackageCount = 0M;
				kBytesReceivedPerSecond = 0M;
				FreqHz = 0M;
			}
		}
	}

	/// <summary>
	/// Collects one sample per expected format whose timestamp lies within the tolerance of the
	/// first accepted timestamp; Complete becomes true once every slot is filled. With a tolerance
	/// of 5 and a first ADMAnet sample at 1000 ms, AddOnBraking at 1004 is accepted and at 1006
	/// rejected.
	/// </summary>
	public class SyncronizedDataSample
	{
		public bool Complete { get; private set; }
		
		public decimal TimeStamp { get; private set; } = decimal.MinValue;

		private readonly decimal _msToleranz;

		private readonly Dictionary<FormatID, ADMADataSample> _samples = new Dictionary<FormatID, ADMADataSample>();

		public SyncronizedDataSample(List<FormatID> expectedFormatIDs, decimal msToleranz)
		{
			foreach (var expectedFormatID in expectedFormatIDs)
			{
				_samples.Add(expectedFormatID, null);
			}

			_msToleranz = msToleranz;
		}

		/// <summary>
		/// Returns false for an already filled format, a format without a timestamp channel, or a
		/// timestamp outside the tolerance. A format not passed to the constructor makes the
		/// dictionary indexer throw KeyNotFoundException.
		/// </summary>
		public bool AddDataSample(ADMADataSample sample)
		{
			if (_samples[sample.FormatID] != null)
			{
				return false;
			}

			if (TimeStamp == decimal.MinValue && !setTimeStamp(sample))
			{
				return false;
			}

			if (!setDataSample(sample))
			{
				return false;
			}

			checkComplete();

			return true;
		}

		public ADMADataSample GetDataSample(FormatID formatID)
		{
			if (_samples.ContainsKey(formatID))
			{
				return _samples[formatID];
			}

			return null;
		}

		/// <summary>
		/// Only ADMAnet, AddOnBraking and AddOnLatDev provide the reference time; other formats can
		/// never set it.
		/// </summary>
		private bool setTimeStamp(ADMADataSample sample)
		{
			switch (sample.FormatID)
			{
				case FormatID.ADMAnet:
					TimeStamp = sample.GetChannel(ADMAnet.INS_Time_UTC.INS_Time_msec).Value;
					break;
				case FormatID.AddOnBraking:
					TimeStamp = sample.GetChannel(AddOnBraking.INS_Time_UTC.INS_Time_msec).Value;
					break;

				case FormatID.AddOnLatDev:
					TimeStamp = sample.GetChannel(AddOnLatDev.INS_Time_UTC.INS_Time_msec).Value;
					break;

				default:
					return false;
			}

			return true;
		}

		private bool setDataSample(ADMADataSample sample)
		{
			if (_samples[sample.FormatID] != null)
			{
				return false;
			}

			var timeStamp = decimal.MinValue;

			switch (sample.FormatID)
			{
				case FormatID.ADMAnet:
					timeStamp = sample.GetChannel(ADMAnet.INS_Time_UTC.INS_Time_msec).Value;
					break;
				case FormatID.AddOnBraking:
					timeStamp = sample.GetChannel(AddOnBraking.INS_Time_UTC.INS_Time_msec).Value;
					break;

				case FormatID.AddOnLatDev:
					timeStamp = sample.GetChannel(AddOnLatDev.INS_Time_UTC.INS_Time_msec).Value;
					break;

				default:
					return false;
			}

			if((TimeStamp - _msToleranz) <= timeStamp && timeStamp <= (TimeStamp + _msToleranz))
			{
				_samples[sample.FormatID] = sample;
				return true;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// Complete stays false while any expected format slot is still null.
		/// </summary>
		private void checkComplete()
		{
			foreach (var sample in _samples.Values)
			{
				if (sample == null)
				{
					Complete = false;
					return;
				}
			}

			Complete = true;
		}
	}
}
