using SelreBex.DataInterpretation.ADMA;
using SelreBex.DeviceSettingsIO.ADMA;
using System;

namespace LoggerEngine.DAQCore.Devices.ADMA
{
    /// <summary>
    /// Class to observe ADMA and GNSS state by arriving samples of the ADMA NET protocol.
    /// </summary>
    /// <remarks>
    /// Current implementation
    /// - Implements state observation by NET samples that provide the ADMA ComFault report for GNSS
    /// - Implements state observation by NET samples that provide the power fail state
    /// - Implements differentiation between mono and dual antenna mode being relevant for GNSS state observation by usage of ADMASystemSettings.DualAntennaMode.
    /// </remarks>
    public class ADMAHWStateProcessing : IDisposable
    {
        bool disposedValue;
        private readonly AdmaDevice _adma;
        private readonly IDisposable _admaNETLinkDisposable;

        /// <summary>
        /// Gets ADMA ADMAHWState which includes all Channels except GNSS
        /// </summary>
        public HWState ADMAHWState { get; private set; }

        /// <summary>
        /// Gets GNSS state observed in the selected mode.
        /// </summary>
        public HWState GNSSHWState { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ADMAHWStateProcessing"/> 
        /// </summary>
        /// <params name="adma">AdmaDevice for which the state shall be observed</params>
        public ADMAHWStateProcessing(AdmaDevice adma)
        {
            System.ArgumentNullException.ThrowIfNull(adma, nameof(adma));
            this._adma = adma;
            // Requires the ADMAnet link to exist. The registration is released in Dispose.
            this._admaNETLinkDisposable = this._adma.GetDataLink(ADMADataLinkID.ADMAnet).RegisterDataSampleCallback(s => { this.DataProcessing(s); });
        }

        private void DataProcessing(SelreBex.DataInterpretation.DataSample sample)
        {
            // This is an exact type check, so subclasses of ADMADataSample are ignored. Other
            // sample types leave both states unchanged.
            if (sample.GetType() == typeof(ADMADataSample))
            {
                ADMADataSample admaSample = (ADMADataSample)sample;
                this.DataProcessingADMAHWState(admaSample);

                if (admaSample.ContainsPackage(ADMAnet.GNSS_Receiver_Status_and_Error.PackageID))
                {
                    this.DataProcessingGNSSHWState(admaSample);
                }
                else
                {
                    // A sample without the GNSS status package sets NONE, so the GNSS state always
                    // reflects the latest sample.
                    this.GNSSHWState = HWState.NONE;
                }
            }
        }

        private void DataProcessingADMAHWState(ADMADataSample sample)
        {
            // The sticky hardware error bit maps to WARNING, never ERROR. Any other value gives
            // OK.
            this.ADMAHWState =  sample.GetChannel(ADMAnet.Error_and_Warning.Error_HW_Sticky).Value ==  decimal.One  ?  HWState.WARNING : HWState.OK ;
        }

        /// <summary>
        /// Error flags take priority over warnings. Antenna gain out of range counts as a warning
        /// only in dual antenna mode.
        /// </summary>
        private void DataProcessingGNSSHWState(ADMADataSample sample)
        {
            bool isDualAntenna = false;

            // Without valid system settings the antenna mode is treated as mono. INITIAL and
            // ALWAYS both count as dual.
            if (_adma.SettingsInProgress.ADMASystemSettings.ResultState == SelreBex.DeviceSettingsIO.ContentProvider.ContentState.Valid)
            {
                isDualAntenna = _adma.SettingsInProgress.ADMASystemSettings.DualAntennaMode == DualAntennaMode.INITIAL || _adma.SettingsInProgress.ADMASystemSettings.DualAntennaMode == DualAntennaMode.ALWAYS;
            }

            //evaluate communication error
            if (sample.GetChannel(ADMAnet.GNSS_Receiver_Status_and_Error.GNSS_PrimAnt_open).Value == decimal.One
                || sample.GetChannel(ADMAnet.GNSS_Receiver_Status_and_Error.GNSS_PrimAnt_short_circuit).Value == decimal.One
                || sample.GetChannel(ADMAnet.GNSS_Receiver_Status_and_Error.GNSS_Invalid_Firmware).Value == decimal.One
                || sample.GetChannel(ADMAnet.GNSS_Receiver_Status_and_Error.GNSS_Auth_code_error).Value == decimal.One
                || sample.GetChannel(ADMAnet.GNSS_Receiver_Status_and_Error.GNSS_Supply_voltage_error).Value == decimal.One
                || sample.GetChannel(ADMAnet.GNSS_Receiver_Status_and_Error.GNSS_Hardware_failure).Value == decimal.One)
            {
                this.GNSSHWState = HWState.ERROR;
            }
            else if ((isDualAntenna && sample.GetChannel(ADMAnet.GNSS_Receiver_Status_and_Error.GNSS_Ant_Gain_out_of_range).Value == decimal.One)
                || (sample.GetChannel(ADMAnet.GNSS_Receiver_Status_and_Error.GNSS_Jammer_Detected).Value == decimal.One
                    || sample.GetChannel(ADMAnet.GNSS_Receiver_Status_and_Error.GNSS_Almanac_invalid).Value == decimal.One
                    || sample.GetChannel(ADMAnet.GNSS_Receiver_Status_and_Error.GNSS_Solution_invalid).Value == decimal.One))
            {
                this.GNSSHWState = HWState.WARNING;
            }
            else
            {
                this.GNSSHWState = HWState.OK;
            }
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposedValue)
            {
                if (disposing)
                {
                    this._admaNETLinkDisposable?.Dispose();
                }

                this.disposedValue = true;
            }
        }

        public void Dispose()
        {
            this.Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }
    }
}
