/*
 * Bit flags, so SerialNumber and Alias can be combined as 3.
 */
using System;

namespace LoggerEngine.DAQCore;

[Flags]
public enum DeviceDescriptionFlags
{
    SerialNumber = 1,
    Alias = 2
}
