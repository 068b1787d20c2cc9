/*
 * Bit flags, so Date and Time can be combined as 3.
 */
using System;

namespace LoggerEngine.DAQCore;

[Flags]
public enum TimeDescriptionFlags
{
    Date = 1,
    Time = 2
}
