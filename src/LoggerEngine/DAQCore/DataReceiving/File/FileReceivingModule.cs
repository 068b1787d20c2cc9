/*
 * Declares an empty internal class whose only member is a parameterless constructor that does
 * nothing.
 */
using System.IO;
using System.Runtime.CompilerServices;

namespace LoggerEngine.DAQCore.DataReceiving.File
{
    internal class FileReceivingModule
    {


        public FileReceivingModule() { }


    }
}
