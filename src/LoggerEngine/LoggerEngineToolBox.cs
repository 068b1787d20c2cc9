/*
 * Converts between the ADMA data link identifiers, their display names and the FormatID values,
 * using one switch expression per direction that throws ArgumentException for any value it has no
 * mapping for.
 */
using SelreBex;

using LoggerEngine.DAQCore.Devices.ADMA;
using LoggerEngine.DAQCore.Devices;


using System;

namespace LoggerEngine
{
    public static class LoggerEngineToolBox
    {
        /// <summary>
        /// Both AddOnDelta and AddOnMultiDelta produce the name "AddOnDelta", so this name alone
        /// does not tell the two links apart.
        /// </summary>
        public static string DataLinkIDToString(ADMADataLinkID admaDataLinkID)
        {
            return admaDataLinkID switch
            {
                ADMADataLinkID.ADMAnet => "ADMAnet",
                ADMADataLinkID.AddOnBraking => "AddOnBraking",
                ADMADataLinkID.AddOnDelta => "AddOnDelta",
                ADMADataLinkID.AddOnMultiDelta => "AddOnDelta",
                ADMADataLinkID.AddOnLatDev => "AddOnLatDev",
                ADMADataLinkID.TargetData => "TargetData",
                ADMADataLinkID.SRData => "SR",
                ADMADataLinkID.ADMADebug => "DEBUG",
                ADMADataLinkID.ACOM => "ACOM",
                ADMADataLinkID.GNSSRawData => "GNSSRawData",
                _ => throw new ArgumentException("Unknown"),
            };
        }

        /// <summary>
        /// AddOnMultiDelta maps to FormatID.AddOnDelta, and GNSSRawData and ACOM have no format, so
        /// each throws with its own name as the message.
        /// </summary>
        public static FormatID GetFormatID(ADMADataLinkID admaDataLink)
        {
            return admaDataLink switch
            {
                ADMADataLinkID.ADMAnet => FormatID.ADMAnet,
                ADMADataLinkID.AddOnLatDev => FormatID.AddOnLatDev,
                ADMADataLinkID.AddOnBraking => FormatID.AddOnBraking,
                ADMADataLinkID.AddOnDelta => FormatID.AddOnDelta,
                ADMADataLinkID.AddOnMultiDelta => FormatID.AddOnDelta,
                ADMADataLinkID.SRData => FormatID.SRData,
                ADMADataLinkID.TargetData => FormatID.TargetData,
                ADMADataLinkID.ADMADebug => FormatID.ADMADebug,
                ADMADataLinkID.GNSSRawData => throw new ArgumentException("GNSSRawData"),
                ADMADataLinkID.ACOM => throw new ArgumentException("ACOM"),
                _ => throw new ArgumentException("Unknown"),
            };
        }

        /// <summary>
        /// This is the reverse of GetFormatID, but FormatID.AddOnDelta always maps back to
        /// ADMADataLinkID.AddOnDelta, so a round trip turns AddOnMultiDelta into AddOnDelta.
        /// </summary>
        public static ADMADataLinkID GetDataLinkID(FormatID formatID)
        {
            return formatID switch
            {
                FormatID.UNKNOWN => throw new ArgumentException("Unknown"),
                FormatID.ADMAnet => ADMADataLinkID.ADMAnet,
                FormatID.AddOnLatDev => ADMADataLinkID.AddOnLatDev,
                FormatID.AddOnBraking => ADMADataLinkID.AddOnBraking,
                FormatID.AddOnDelta => ADMADataLinkID.AddOnDelta,
                FormatID.TargetData => ADMADataLinkID.TargetData,
                FormatID.SRData => ADMADataLinkID.SRData,
                FormatID.ADMADebug => ADMADataLinkID.ADMADebug,
                _ => throw new ArgumentException("Unknown"),
            };
        }
    }
}
