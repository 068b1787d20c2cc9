/*
 * Feeds samples from one AdmaDevice's ADMAnet link into the ConfigExtractor base and republishes
 * each extracted configuration together with that device. The constructor subscribes to the
 * recorder's internal record command, registers a data-link callback and hooks the base
 * ConfigExtracted event. From then on, samples flow from the callback into AddADMADataSample,
 * record commands call ResetCollectingConfigs, and extraction results reach ADMASettingsExtracted.
 * Dispose releases the recorder subscription and the link registration.
 */
using System;
using SelreBex.DataInterpretation;
using SelreBex.DataInterpretation.ADMA;
using SelreBex.DataProcessing.ADMA;
using LoggerEngine.DAQCore.DataWriting;

namespace LoggerEngine.DAQCore.Devices.ADMA
{
    /// <summary>
    /// Implements the config extractor with logger engine specific data processing
    /// </summary>
    public class ConfigExtractionDataProcessing : ConfigExtractor, IDisposable
    {
        private readonly DAQOperations _daqOps;
        private readonly AdmaDevice _adma;
        private readonly IDisposable _linkDeRegister;
        bool disposedValue;

        /// <summary>
        /// ADMA settings extracted event
        /// </summary>
        public event EventHandler<ConfigExtractedDataProcessingEventArgs> ADMASettingsExtracted = (c, d) => { };
        /// <summary>
        /// Neither argument is checked for null; both are used right away, so a null one throws
        /// here.
        /// </summary>
        public ConfigExtractionDataProcessing(DAQOperations daqOps, AdmaDevice adma)
        {
            this._daqOps = daqOps;
            this._adma = adma;

            this._daqOps.RecorderOperations.InternalRecordCommandOccured += this.RecOperations_RecordCommandOccured;
            // The returned handle is kept so that Dispose can deregister the callback, which
            // forwards every sample on the ADMAnet link to dataProcessing.
            this._linkDeRegister = this._adma.GetDataLink(ADMADataLinkID.ADMAnet).RegisterDataSampleCallback(s => { this.dataProcessing(s); });
            this.ConfigExtracted += this.ConfigExtractionDataProcessing_ConfigExtracted;
        }

        private void dataProcessing(DataSample sample)
        {
            ADMADataSample admasample = null;
            // This is an exact type check, so a subclass of ADMADataSample is dropped along with
            // every other sample type.
            if (sample.GetType() == typeof(ADMADataSample))
            {
                admasample = sample as ADMADataSample;
            }
            else
            {
                return;
            }

            base.AddADMADataSample(admasample);
        }

        private void RecOperations_RecordCommandOccured(object sender, RecordCommandEventArgs e)
        {
            // Runs on every internal record command; the event arguments are not read.
            base.ResetCollectingConfigs();
        }

        private void ConfigExtractionDataProcessing_ConfigExtracted(object sender, ConfigExtractedEventArgs e)
        {
            this.OnADMASettingsExtracted(e.ADMAConfiguration);
        }

        protected void OnADMASettingsExtracted(ExtractedADMAConfiguration admaConfiguration)
        {
            // Pairs the base result with the device given to the constructor, so subscribers can
            // tell which ADMA the configuration came from.
            this.ADMASettingsExtracted(this, new ConfigExtractedDataProcessingEventArgs(this._adma, admaConfiguration));
        }

        protected virtual void Dispose(bool disposing)
        {
            // disposedValue turns repeated Dispose calls into no-ops, so the handler is removed
            // and the link handle disposed only once.
            if (!this.disposedValue)
            {
                if (disposing)
                {
                    this._daqOps.RecorderOperations.InternalRecordCommandOccured -= this.RecOperations_RecordCommandOccured;
                    this._linkDeRegister.Dispose();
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

    public class ConfigExtractedDataProcessingEventArgs : EventArgs
    {
        /// <summary>
        /// DevicesettingsOrigin of the ADMA Settings extracted
        /// </summary>
        public AdmaDevice ADMADevice { get; private set; }
        
        /// <summary>
        /// ADMA configuration extracted
        /// </summary>
        public ExtractedADMAConfiguration ADMAConfiguration { get; private set; }

        public ConfigExtractedDataProcessingEventArgs(AdmaDevice adma ,ExtractedADMAConfiguration admaConfiguration)
        {
            this.ADMAConfiguration = admaConfiguration;
            this.ADMADevice = adma;

        }
    }
}
