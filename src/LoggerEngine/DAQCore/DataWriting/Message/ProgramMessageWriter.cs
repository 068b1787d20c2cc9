/*
 * Formats log messages as text lines for one device's recording run log and hands them to the
 * GenericAsciiWriter base for writing. WriteProgramMessage filters by Whitelist, prefixes the
 * first line with timestamp and type, and indents continuation lines to line up with it. Failures
 * are caught and logged with details that depend on the device type instead of being thrown.
 */
using SelreBex.DataWriter.Generic;
using SelreBex.Logging;
using SelreBex.SoftwareConfiguration;
using LoggerEngine.DAQCore.Devices;
using LoggerEngine.DAQCore.Devices.ADMA;
using System;
using System.Collections.Generic;
using System.Linq;

namespace LoggerEngine.DAQCore.DataWriting.Message;

internal class ProgramMessageWriter : GenericAsciiWriter
{
    private readonly MainOperations _mainOperations;
    private readonly Device _device;
    public Device Device { get { return _device; } }
    /// <summary>
    /// Null lets every message type through; otherwise only the listed types are written.
    /// </summary>
    public IEnumerable<MessageType> Whitelist { get; set; }

    public ProgramMessageWriter( MainOperations mainOperations, Device device )
    {
        _mainOperations = mainOperations;
        _device = device;
    }

    public void WriteProgramMessage( LogMessage message )
    {
        try
        {
            if (Whitelist == null || Whitelist.Contains(message.Type))
            {
                List<string> lines = new();
                // Splits on CRLF and LF; empty lines are kept.
                string[] splitMessageText = message.Text.Split(new[] { "\r\n", "\n" }, StringSplitOptions.None);
                string prefix = $"{message.Timestamp:yyyy-MM-dd HH:mm:ss.fff} [{message.Type}] : ";
                for (int i = 0; i < splitMessageText.Length; i++)
                {
                    if ( i == 0 )
                    {
                        lines.Add( prefix + splitMessageText[i] );
                    }
                    else
                    {
                        // Continuation lines get blanks as wide as the prefix; for type Error that
                        // is 23 timestamp characters plus " [Error] : ", 34 in all.
                        lines.Add( new string( ' ', prefix.Length ) + splitMessageText[i] );
                    }
                }
                // All lines of one message go to AddDataToWrite in a single call.
                AddDataToWrite(lines);
            }
        }
        catch ( Exception ex)
        {
            switch ( _device.DeviceType )
            {
                case SelreBex.DeviceType.ADMA:
                    if ( ( _device as AdmaDevice ).SettingsApplied )
                    {
                        MessageLogger.Log( string.Empty, $"Can't write recording run log file.\r\nADMA SN: {(_device as AdmaDevice).SettingsInUse.SystemInformation.SerialNumber}\r\n{ex.Message} ", MessageType.Error );
                    }
                    else
                    {
                        MessageLogger.Log( string.Empty, $"Can't write recording run log file.\r\nDevice Type: {_device.DeviceType}\r\nSettings not applied.\r\n{ex.Message}", MessageType.Error );
                    }
                    break;
                case SelreBex.DeviceType.GNSS:
                    MessageLogger.Log( string.Empty, $"Can't write recording run log file.\r\nDevice Type: {_device.DeviceType}\r\n{ex.Message} ", MessageType.Error );
                    break;
                default:
                    MessageLogger.Log( string.Empty, $"Can't write recording run log file.\r\nDevice Type: unknown", MessageType.Error);
                    break;
            }
        }
    }
}
