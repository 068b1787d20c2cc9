using SelreBex.DataInterpretation;
using SelreBex.DataInterpretation.ADMA;
using System.Collections.Generic;
using System.Linq;

namespace LoggerEngine.DAQCore.Devices.ADMA
{
    /// <summary>
    /// Helps synchronizing a predefined group of ADMA network package samples (typical more than on ADMADataSample instance each using the same timestamp in contrast to FormatID and raw data).
    /// </summary>
    /// <remarks>
    /// <para>An example use case may be a real time application which calculates aggregated results interpreting multiple sample streams where Instances of the class can collect those packages 
    /// and deliver a synchronized package in a safe manner.</para> 
    /// <para>In the current implementation the class ignores packages which may be delivered out of order not being able to fill the missing packages or close packages without the complete set of packages.</para>
    /// </remarks>
    public class ADMADataSampleSyncronizer
    {
        List<SelreBex.FormatID> _expectedFormatIDs;
        decimal _msTolerance = -1;
        List<SyncronizedDataSample> _syncedSamples = new List<SyncronizedDataSample>();

        /// <summary>
        /// Gets value indicating if a "Completed" ADMASyncronizedDataSample exists within the object instance which can be pulled by using the ADMADataSampleSyncronizer.Dequeue method.
        /// </summary>
        public bool CompletedSampleExists
        {
            get
            {
                // Each read scans the queue until the first complete entry is found.
                return this.PositionNextCompletedTimeStamp != -1;
            }
        }

        /// <summary>
        /// Gets amount of syncronized samples in the ADMADataSampleSyncronizer.Queue.
        /// </summary>
        public int Count
        {
            get
            {
                return this._syncedSamples.Count;
            }
        }

        /// <summary>
        /// Gets timestamp of the ADMASyncronizedDataSample in the first position of the queue. decimal.MinusOne if either an empty sample exists or the Queue is empty. 
        /// </summary>
        public decimal FirstTimeStamp
        {
            get
            {
                if (this._syncedSamples.Count == 0)
                {
                    return decimal.MinusOne;
                }
                else
                {
                    // The head is the oldest created entry, whether or not it is complete.
                    return this._syncedSamples[0].TimeStamp;
                }
            }
        }

        /// <summary>
        /// Gets the position of the first completed ADMASyncronizedDataSample instance within the Queue. -1 if either an empty or no completed sample exists or the Queue is empty. 
        /// </summary>
        public int PositionNextCompletedTimeStamp
        {
            get
            {
                if (this._syncedSamples.Count == 0)
                {
                    return -1;
                }
                else
                {
                    int positionIndex = 0;
                    foreach (SyncronizedDataSample sample in this._syncedSamples)
                    {
                        positionIndex++;
                        if (sample.Complete)
                        {
                            // positionIndex is incremented before the check, so it is one ahead
                            // here; the pre-decrement gives the zero-based index. Example: if the
                            // third entry is the first complete one, positionIndex is 3 and 2 is
                            // returned.
                            return --positionIndex;
                        }
                    }

                    return -1;
                }
            }
        }

        /// <summary>
        /// Gets timestamp of the first completed ADMASyncronizedDataSample within the Queue. decimal.MinusOne if either no empty or no completed sample exists or the Queue is empty. 
        /// </summary>
        public decimal NextCompletedTimeStamp
        {
            get
            {
                if (this._syncedSamples.Count == 0)
                {
                    return decimal.MinusOne;
                }
                else
                {
                    // This uses the same search as PositionNextCompletedTimeStamp, so both always
                    // point to the same entry.
                    foreach (SyncronizedDataSample sample in this._syncedSamples)
                    {
                        if (sample.Complete)
                        {
                            return sample.TimeStamp;
                        }
                    }

                    return decimal.MinusOne;
                }
            }
        }

        /// <summary>
        /// Gets timestamp of the ADMASyncronizedDataSample in the last position of the Queue. decimal.MinusOne if either an empty sample exists or the Queue is empty. 
        /// </summary>
        public decimal LastTimeStamp
        {
            get
            {
                if (this._syncedSamples.Count == 0)
                {
                    return decimal.MinusOne;
                }
                else
                {
                    return this._syncedSamples[this._syncedSamples.Count - 1].TimeStamp;
                }
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ADMADataSampleSyncronizer"/> 
        /// </summary>
        /// <param name="formatIDs">Selects FormatIDs to synchronize.</param>
        /// <param name="msTolerance">Sets ms tolerance from the first sample arriving. ADMASyncronizedDataSamples are filled by ADMADataSamples complying with the same FormartID
        /// and arriving between AdmaSyncronizedDataSample.TimeStamp and AdmaSyncronizedDataSample.TimeStamp + TimeToleranceMs.</param>
        /// <remarks>If the tolerance is ZERO OR SMALLER ADMADataSamples are aggregated until all synchronized FormatIDs are used and each ADMASyncronizedDataSample instance is complete</remarks>
        public ADMADataSampleSyncronizer(List<SelreBex.FormatID> formatIDs, decimal msTolerance = 0)
        {
            this._msTolerance = msTolerance;
            // ToList builds a new list, so later changes to the caller's list do not alter the
            // expected IDs. A null formatIDs throws here.
            this._expectedFormatIDs = formatIDs.ToList();
        }

        /// <summary>
        /// Adds and ADMADataSample instance to a suitable ADMASyncronizedDataSample instance within the ADMADataSampleSyncronizer.Queue. 
        /// </summary>
        /// <param name="sample">Contains a sample interpreted by an instance of the ADMA device class (<see cref="AdmaDevice"/>).</param>
        /// <remarks>If the sample TimeStamp does not correspond to an existing ADMASyncronizedDataSample within the Queue a new instance of an ADMASyncronizedDataSample is created and added.</remarks>
        public void AddDataSample(ADMADataSample sample)
        {
            if (this.Count == 0)
            {
                this.createNewSyncronizedSample(sample);
            }
            else
            {
                // Entries are tried oldest first, and the sample goes only to the first one whose
                // AddDataSample returns true. If none returns true, a new entry is created for it.
                foreach (SyncronizedDataSample syncSample in this._syncedSamples)
                {
                    if (syncSample.AddDataSample(sample))
                    {
                        return;
                    }
                }

                this.createNewSyncronizedSample(sample);
            }
        }

        /// <summary>
        /// Gets the an ADMASyncronizedDataSample instance which is at the first position of the Queue and removes it from the Queue.
        /// </summary>
        /// <returns>ADMASyncronizedDataSample which is at the first position of the Queue.</returns>
        public SyncronizedDataSample Dequeue()
        {
            if (this.Count == 0)
            {
                // An empty queue yields null rather than an exception, so callers must null-check.
                return null;
            }
            else
            {
                // The head entry is returned whether it is Complete or not. Check
                // CompletedSampleExists or PositionNextCompletedTimeStamp first when only complete
                // entries should be taken.
                SyncronizedDataSample sample = this._syncedSamples[0];
                // RemoveAt(0) shifts every remaining entry down by one, so each Dequeue costs time
                // proportional to Count.
                this._syncedSamples.RemoveAt(0);

                return sample;
            }
        }

        /// <summary>
        /// Deletes all ADMASyncronizedDataSample instances from the ADMADataSampleSyncronizer.Queue.
        /// </summary>
        public void Clear()
        {
            this._syncedSamples.Clear();
        }
        private void createNewSyncronizedSample(ADMADataSample sample)
        {
            // Every entry is built from this instance's format IDs and tolerance, so all entries
            // wait for the same set.
            SyncronizedDataSample syncSample = new SyncronizedDataSample(this._expectedFormatIDs, this._msTolerance);
            syncSample.AddDataSample(sample);

            // New entries are always appended, so queue order is creation order. That is the order
            // in which unmatched samples arrived, which need not be timestamp order.
            this._syncedSamples.Add(syncSample);
        }
    }
}
