/*
 * Serialize passes the XML text from XmlFileConverter through UTF-8, gzip and Base64 in that
 * order, and Deserialize undoes the steps in reverse, so it reads only text produced this way.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;

using SelreBex.SoftwareConfiguration.Items;

namespace SelreBex.SoftwareConfiguration.Converter
{
    /// <summary>
    /// Converts the configuration tree into a binary form: the XML content, compressed and encoded as Base64 text.
    /// </summary>
    public class BinaryFileConverter : BaseConverter
    {
        private readonly XmlFileConverter xmlConverter = new XmlFileConverter();

        public override string Serialize(List<RootProperty> settingRootNodes)
        {
            byte[] content = Encoding.UTF8.GetBytes(xmlConverter.Serialize(settingRootNodes));
            using MemoryStream compressed = new MemoryStream();
            // The gzip stream must be closed before ToArray is called, because disposing it writes
            // the final block and the trailer.
            using (GZipStream zip = new GZipStream(compressed, CompressionLevel.Optimal))
            {
                zip.Write(content, 0, content.Length);
            }
            return Convert.ToBase64String(compressed.ToArray());
        }

        /// <summary>
        /// Malformed Base64 throws a FormatException here, before any XML is parsed.
        /// </summary>
        public override List<RootProperty> Deserialize(string content)
        {
            using GZipStream zip = new GZipStream(new MemoryStream(Convert.FromBase64String(content)), CompressionMode.Decompress);
            using StreamReader reader = new StreamReader(zip, Encoding.UTF8);
            return xmlConverter.Deserialize(reader.ReadToEnd());
        }
    }
}
