/*
 * Delivers a device's incoming samples to subscriber callbacks through a TPL Dataflow chain.
 * Samples posted to the protected start buffer are linked on to a broadcast block, and subscribers
 * get their own action blocks. In interlaced mode, each channel key also gets a broadcast block
 * that passes on only the samples belonging to that key. InitDataChain and DeInitDataChain build
 * the output links and tear them down, around the base class's receiving chain.
 */
using SelreBex.DataInterpretation.ACOM;
using SelreBex.Logging;
using System;
using System.Collections.Generic;
using SelreBex.DataInterpretation;
using System.Threading.Tasks.Dataflow;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Linq;

namespace LoggerEngine.DAQCore.Devices
{
    /// <summary>
    /// The data chain runs start buffer, then main broadcast, then (only in interlaced mode)
    /// per-channel broadcast, then subscriber action blocks.
    /// </summary>
    public abstract class DataLink<T> : DataLinkBase where T : DataSample
    {
        IDisposable outputStartBlockLink;
        readonly BroadcastBlock<T> outputBroadcastBlock;
        protected BufferBlock<T> outputStartBlock;        
        List<T> bufferedData = new List<T>();

        readonly List<IDisposable> outputBroadcastLinks = new List<IDisposable>();
        readonly Dictionary<uint, BroadcastBlock<T>> outputInterlacedBroadcastBlocks = new Dictionary<uint, BroadcastBlock<T>>();

        protected DataLink(Device device, DataLinkConfiguration configuration, MainOperations mainOps): base(device, configuration, mainOps)
        {
            this.outputStartBlock = new BufferBlock<T>();
            this.outputBroadcastBlock = new BroadcastBlock<T>(x => x);

            if (Configuration.DataLinkStreamType == DataLinkStreamType.Interlaced)
            {
                if (Configuration.ChannelKeys == null) { throw new ArgumentException("ChannelKeys shouldn't be null."); }

                foreach(var channelKey in Configuration.ChannelKeys.GetChannelKeys())
                {
                    // The clone function acts as a filter. A sample passes only if it has
                    // ChannelToInterlace and that channel's value equals this key's compare value.
                    // Anything else becomes default(T), which the callback's null check drops.
                    outputInterlacedBroadcastBlocks.Add(channelKey, new BroadcastBlock<T>(x =>
                    {
                        if(x.Contains(Configuration.ChannelToInterlace) && x.GetChannel(Configuration.ChannelToInterlace).Value == Configuration.GetChannelCompareValue(channelKey))
                        {
                            return x;
                        }

                        return default(T);
                    }));

                    // The disposable of this link goes into outputBroadcastLinks, so
                    // DeInitDataOutputChain disposes it along with the links added later.
                    outputBroadcastLinks.Add(outputInterlacedBroadcastBlocks[channelKey].LinkTo(DataflowBlock.NullTarget<T>()));
                }
            }
        }

        /// <summary>
        /// Returns the link; disposing it unregisters the callback. The channel argument is used
        /// only in interlaced mode. An unknown channel key there returns null and leaves the
        /// callback unlinked.
        /// </summary>
        public override IDisposable RegisterDataSampleCallback(Action<DataSample> callback, uint channel = 0)
        {
            ActionBlock<T> outputActionBlock = new ActionBlock<T>((sample) =>
            {
                // Exceptions from the callback are caught and logged at debug level, so the action
                // block does not fault and later samples are still delivered.
                try
                {
                    if (sample != null)
                    {
                        callback(sample);
                    }
                }
                catch(Exception ex)
                {
                    MessageLogger.Log(string.Empty, "DataLink callback exception:\r\nMessage: " + ex.Message + "\r\nStackTrace:" + ex.StackTrace, MessageType.Debug);
                }
            });

            switch(Configuration.DataLinkStreamType)
            {
                case DataLinkStreamType.Interlaced:
                    outputInterlacedBroadcastBlocks.TryGetValue(channel, out var onlyChannelStream);
                    return onlyChannelStream?.LinkTo(outputActionBlock);
            }

            return outputBroadcastBlock.LinkTo(outputActionBlock);
        }

        void InitDataOutputChain()
        {
            outputStartBlockLink = outputStartBlock.LinkTo(outputBroadcastBlock);

            if (Configuration.DataLinkStreamType == DataLinkStreamType.Interlaced)
            {
                foreach(var outputInterlacedBroadcastBlock in outputInterlacedBroadcastBlocks.Values)
                {
                    outputBroadcastLinks.Add(outputBroadcastBlock.LinkTo(outputInterlacedBroadcastBlock));
                }
            }
        }

        void DeInitDataOutputChain()
        {
            foreach (var item in outputBroadcastLinks)
            {
                item.Dispose();
            }
            outputBroadcastLinks.Clear();

            outputStartBlockLink.Dispose();
            outputStartBlockLink = null;
        }

        /// <summary>
        /// Output links are created before the receiving chain is re-initialised, and on teardown
        /// receiving stops before the links are disposed.
        /// </summary>
        protected sealed override void InitDataChain()
        {
            this.InitDataOutputChain();
            this.ReInitDataReceivingChain();
        }

        protected sealed override void DeInitDataChain()
        {
            DeInitDataInputChain();
            DeInitDataOutputChain();
        }

        /// <summary>
        /// Accumulates samples while buffering is enabled and then returns null. Once it is
        /// disabled, the whole accumulated list is handed over and a fresh list is started. For
        /// example, three samples buffered followed by a fourth with buffering off returns four
        /// samples and logs "Count: 4".
        /// </summary>
        protected List<T> BufferData(T sample)
        {
            List<T> listToReturn = null;
            bufferedData.Add(sample);

            if (!DataLinkBase.IsBufferingEnabled())
            {
                if(this.bufferedData.Count > 2)
                {
                    MessageLogger.Log(string.Empty, $"Buffering occured. Count: {this.bufferedData.Count}", MessageType.Debug);
                }

                listToReturn = this.bufferedData;
                this.bufferedData = new List<T>();
            }

            return listToReturn;
        }        
    }
}
