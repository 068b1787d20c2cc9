using SelreBex.DataInterpretation;
using System.Threading.Tasks.Dataflow;

namespace LoggerEngine.DAQCore.DataReceiving
{
    /// <summary>
    /// A module that receives data and passes it to the registered blocks.
    /// </summary>
    public interface IDataReceivingModule
    {
        /// <summary>
        /// Registering a block that is already linked leaves its existing link in place.
        /// </summary>
        void Register(ITargetBlock<ReceivedData> observer);

        void DeRegister(ITargetBlock<ReceivedData> observer);
    }
}
