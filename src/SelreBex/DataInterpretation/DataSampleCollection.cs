/*
 * Keeps an ordered list of samples of one type and answers table-style queries over all of them.
 * Channel IDs, names, units and headers are read from the first sample only, which assumes every
 * sample shares that layout; on an empty list these return empty results instead of throwing. The
 * value methods build a two-dimensional array with one row per sample and one column per channel.
 * Subclasses decide how samples enter the list through AddDataSample.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SelreBex.DataInterpretation
{
    public abstract class DataSampleCollection<T> where T : DataSample
    {
        /// <summary>
        /// Insertion order becomes row order in the value arrays.
        /// </summary>
        protected List<T> _dataSamples = new List<T>();

        /// <summary>
        /// The base class has no adding logic of its own; implementations write to _dataSamples
        /// themselves.
        /// </summary>
        public abstract void AddDataSample(T sample);

        public int Count
        {
            get { return _dataSamples.Count; }
        }
        
        /// <summary>
        /// The spread copies the current items at call time, so samples added afterwards don't
        /// appear in an earlier result, though the sample objects themselves are shared.
        /// </summary>
        public IEnumerable<T> GetDataSamples()
        {
            return [.. _dataSamples];
        }

        /// <summary>
        /// Every metadata getter follows this shape: ask the first sample if there is one,
        /// otherwise return an empty result.
        /// </summary>
        public IEnumerable<UInt32> GetChannelIDs()
        {
            if (Count != 0)
                return _dataSamples[0].GetChannelIDs();
            else
                return Enumerable.Empty<UInt32>();
        }

        public IEnumerable<String> GetChannelNames()
        {
            if (Count != 0)
                return _dataSamples[0].GetChannelNames();
            else
                return Enumerable.Empty<String>();
        }

        public IEnumerable<String> GetChannelNames(params UInt32[] channelIDs)
        {
            if (Count != 0)
                return _dataSamples[0].GetChannelNames(channelIDs);
            else
                return Enumerable.Empty<String>();
        }

        public IEnumerable<String> GetUnitNames()
        {
            if (Count != 0)
                return _dataSamples[0].GetUnitNames();
            else
                return Enumerable.Empty<String>();
        }

        public IEnumerable<String> GetUnitNames(params UInt32[] channelIDs)
        {
            if (Count != 0)
                return _dataSamples[0].GetUnitNames(channelIDs);
            else
                return Enumerable.Empty<String>();
        }

        public UInt32[] GetChannelIDsAsArray()
        {
            if (Count != 0)
                return _dataSamples[0].GetChannelIDsAsArray();
            else
                return Array.Empty<UInt32>();
        }

        public String[] GetChannelNamesAsArray()
        {
            if (Count != 0)
                return _dataSamples[0].GetChannelNamesAsArray();
            else
                return Array.Empty<String>();
        }

        public String[] GetChannelNamesAsArray(params UInt32[] channelIDs)
        {
            if (Count != 0)
                return _dataSamples[0].GetChannelNamesAsArray(channelIDs);
            else
                return Array.Empty<String>();
        }

        public String[] GetUnitNamesAsArray()
        {
            if (Count != 0)
                return _dataSamples[0].GetUnitNamesAsArray();
            else
                return Array.Empty<String>();
        }

        public String[] GetUnitNamesAsArray(params UInt32[] channelIDs)
        {
            if (Count != 0)
                return _dataSamples[0].GetUnitNamesAsArray(channelIDs);
            else
                return Array.Empty<String>();
        }

        /// <summary>
        /// Row i holds sample i's values in the order of channelIDs. Example: 3 samples and IDs {5,
        /// 9} give a 3 by 2 array where [2, 1] is the third sample's value for channel 9. Each
        /// sample must return at least as many values as IDs or the copy throws
        /// IndexOutOfRangeException; passing no IDs gives Count rows of width zero.
        /// </summary>
        public Decimal[,] GetValuesDecimal(params UInt32[] channelIDs)
        {
            // An empty collection gives a 0 by 0 array whatever IDs were passed.
            if (Count == 0) return new Decimal[0, 0];

            Int32 numChannels = channelIDs.Length;

            Decimal[,] allValues = new Decimal[Count, numChannels];

            for (Int32 i = 0; i < Count; ++i)
            {
                Decimal[] values = _dataSamples[i].GetValuesDecimal(channelIDs).ToArray();

                for (Int32 j = 0; j < numChannels; ++j)
                    allValues[i, j] = values[j];
            }

            return allValues;
        }

        public Decimal[,] GetValuesDecimal()
        {
            if (Count == 0) return new Decimal[0, 0];

            // The width comes from the first sample's channel count; a later sample with fewer
            // values makes the copy throw, and one with more has its extra values dropped.
            Int32 numChannels = _dataSamples[0].GetChannelIDs().ToList().Count;

            Decimal[,] allValues = new Decimal[Count, numChannels];
            for (Int32 i = 0; i < Count; ++i)
            {
                Decimal[] values = _dataSamples[i].GetValuesDecimal().ToArray();

                for (Int32 j = 0; j < numChannels; ++j)
                    allValues[i, j] = values[j];
            }

            return allValues;
        }

        /// <summary>
        /// Same row and column layout and the same length rule as the Decimal version.
        /// </summary>
        public Double[,] GetValuesDouble(params UInt32[] channelIDs)
        {
            if (Count == 0) return new Double[0, 0];

            Int32 numChannels = channelIDs.Length;

            Double[,] allValues = new Double[Count, numChannels];

            for (Int32 i = 0; i < Count; ++i)
            {
                Double[] values = _dataSamples[i].GetValuesDouble(channelIDs).ToArray();

                for (Int32 j = 0; j < numChannels; ++j)
                    allValues[i, j] = values[j];
            }

            return allValues;
        }

        /// <summary>
        /// Same column-count rule as the parameterless Decimal version.
        /// </summary>
        public Double[,] GetValuesDouble()
        {
            if (Count == 0) return new Double[0, 0];

            Int32 numChannels = _dataSamples[0].GetChannelIDs().ToList().Count;

            Double[,] allValues = new Double[Count, numChannels];
            for (Int32 i = 0; i < Count; ++i)
            {
                Double[] values = _dataSamples[i].GetValuesDouble().ToArray();

                for (Int32 j = 0; j < numChannels; ++j)
                    allValues[i, j] = values[j];
            }

            return allValues;
        }

        /// <summary>
        /// Header text of the first sample, or an empty string when there are no samples.
        /// </summary>
        public String GetHeader()
        {
            if (Count != 0)
                return _dataSamples[0].GetHeader();
            else
                return String.Empty;
        }

        public String GetHeader(params UInt32[] channelIDs)
        {
            if (Count != 0)
                return _dataSamples[0].GetHeader(channelIDs);
            else
                return String.Empty;
        }
    }
}
