/*
 * Builds lookup tables, once at construction, for every format ID and version a
 * MessageFormatCollection holds: channel IDs, channel names, package IDs, package names and the
 * channel IDs of each package. It also records the largest header-plus-data size over all of them.
 * Each getter comes in two forms: one takes an explicit version, the other uses the highest
 * version recorded for the format. The constructor fills all tables and later calls only read
 * them. An unknown format, version or package gives an empty sequence rather than an exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SelreBex.DataInterpretation.ADMA
{
    /// <summary>
    /// Meta data for ADMA message types. Mostly used to provide size of biggest data structure in type message format.
    /// </summary>
    internal class AdmaMetaDataCollection
    {
        /// <summary>
        /// Largest HeaderSizeInByte + DataSizeInByte seen over every format and version; stays 0 if
        /// the collection holds no formats.
        /// </summary>
        private int _maxPackageSize;
        /// <summary>
        /// Highest version per format by Version.CompareTo; it gets a key for every format that the
        /// other tables hold, which the version-less getters rely on.
        /// </summary>
        private readonly Dictionary<FormatID, Version> highestVersion = new();
        private readonly Dictionary<FormatID, Dictionary<Version, IEnumerable<uint>>> channelIDs = new();
        private readonly Dictionary<FormatID, Dictionary<Version, IEnumerable<string>>> channelNames = new();
        private readonly Dictionary<FormatID, Dictionary<Version, IEnumerable<uint>>> packageIDs = new();
        private readonly Dictionary<FormatID, Dictionary<Version, IEnumerable<string>>> packageNames = new();
        /// <summary>
        /// Per format and version, maps a package ID to the list of channel IDs that package
        /// carries.
        /// </summary>
        private readonly Dictionary<FormatID, Dictionary<Version, Dictionary<uint, List<uint>>>> channelIDsFromPackageID = new();

        internal AdmaMetaDataCollection(MessageFormatCollection collection)
        {
            // Walks every FormatID enum value and skips those the collection has no definition
            // for, so the tables only hold loaded formats.
            foreach (FormatID formatID in Enum.GetValues(typeof(FormatID)))
            {
                if (collection.ContainsDataFormat(formatID))
                {
                    List<Version> availableVersions = collection.GetAvailableVersions(formatID);
                    // A format without versions gets no entries in any table, keeping
                    // highestVersion and the other tables in step.
                    if (availableVersions == null || availableVersions.Count == 0)
                    {
                        continue;
                    }
                    // These per-format tables are filled version by version and attached to the
                    // fields after the loop; the locals packageIDs and packageNames shadow the
                    // fields of the same name, hence the this. prefix further down.
                    Dictionary<Version, IEnumerable<uint>> measurementIDs = new();
                    Dictionary<Version, IEnumerable<string>> measurementNames = new();
                    Dictionary<Version, IEnumerable<uint>> packageIDs = new();
                    Dictionary<Version, IEnumerable<string>> packageNames = new();
                    Dictionary<Version, Dictionary<uint, List<uint>>> channelIDfromPackageID = new();
                    foreach (Version version in availableVersions)
                    {
                        if (!highestVersion.ContainsKey(formatID))
                        {
                            highestVersion.Add(formatID, version);
                        }

                        if (highestVersion[formatID].CompareTo(version) < 0)
                        {
                            highestVersion[formatID] = version;
                        }

                        // Each version's sample comes from GetClonedMessageFormat; only the lists
                        // derived from it are kept.
                        ADMADataSample dataSample = collection.GetClonedMessageFormat(formatID, version);
                        // Running maximum of header plus data bytes, e.g. header 16 and data 48
                        // give 64, which replaces an earlier 40 but not an earlier 80.
                        _maxPackageSize = _maxPackageSize < dataSample.HeaderSizeInByte + dataSample.DataSizeInByte
                            ? (int)(dataSample.HeaderSizeInByte + dataSample.DataSizeInByte) : _maxPackageSize;
                        measurementIDs.Add(version, dataSample.GetChannelIDs());
                        measurementNames.Add(version, dataSample.GetChannelNames());
                        packageIDs.Add(version, dataSample.GetPackageIDs());
                        packageNames.Add(version, dataSample.GetPackageNames());
                        Dictionary<uint, List<uint>> channelIDperPackage = new();
                        // Builds the package-to-channels map from the package IDs just stored for
                        // this version; a repeated package ID would make Add throw.
                        foreach (uint packageID in packageIDs[version])
                        {
                            channelIDperPackage.Add(packageID, dataSample.GetChannelIDsFromPackageID(packageID).ToList());
                        }
                        channelIDfromPackageID.Add(version, channelIDperPackage);
                    }
                    // Each format is added to all five tables together, so a format is in all of
                    // them or in none.
                    channelIDs.Add(formatID, measurementIDs);
                    this.packageIDs.Add(formatID, packageIDs);
                    channelNames.Add(formatID, measurementNames);
                    this.packageNames.Add(formatID, packageNames);
                    channelIDsFromPackageID.Add(formatID, channelIDfromPackageID);
                }
            }
        }

        internal int GetMaxPackageSize()
        {
            return _maxPackageSize;
        }

        /// <summary>
        /// Uses the format's highest version; the single ContainsKey guard is enough because any
        /// format in channelIDs also has a highestVersion entry.
        /// </summary>
        internal IEnumerable<uint> GetChannelIDs(FormatID formatID)
        {
            if (!channelIDs.ContainsKey(formatID))
            {
                return Enumerable.Empty<uint>();
            }

            return channelIDs[formatID][highestVersion[formatID]];
        }

        /// <summary>
        /// An unknown format or an unknown version of a known format both return an empty sequence.
        /// </summary>
        internal IEnumerable<uint> GetChannelIDs(FormatID formatID, Version version)
        {
            if (!channelIDs.ContainsKey(formatID))
            {
                return Enumerable.Empty<uint>();
            }

            if (!channelIDs[formatID].ContainsKey(version))
            {
                return Enumerable.Empty<uint>();
            }

            return channelIDs[formatID][version];
        }

        /// <summary>
        /// Looks up the package in the highest version only, so a package ID that exists only in
        /// older versions yields an empty sequence.
        /// </summary>
        internal IEnumerable<uint> GetChannelIDsFromPackageID(FormatID formatID, uint packageID)
        {
            if (!channelIDsFromPackageID.ContainsKey(formatID))
            {
                return Enumerable.Empty<uint>();
            }

            if (!channelIDsFromPackageID[formatID][highestVersion[formatID]].ContainsKey(packageID))
            {
                return Enumerable.Empty<uint>();
            }

            return channelIDsFromPackageID[formatID][highestVersion[formatID]][packageID];
        }

        /// <summary>
        /// Three guards in turn (format, version, package), each falling back to an empty sequence.
        /// </summary>
        internal IEnumerable<uint> GetChannelIDsFromPackageID(FormatID formatID, Version version, uint packageID)
        {
            if (!channelIDsFromPackageID.ContainsKey(formatID))
            {
                return Enumerable.Empty<uint>();
            }

            if (!channelIDsFromPackageID[formatID].ContainsKey(version))
            {
                return Enumerable.Empty<uint>();
            }

            if (!channelIDsFromPackageID[formatID][version].ContainsKey(packageID))
            {
                return Enumerable.Empty<uint>();
            }

            return channelIDsFromPackageID[formatID][version][packageID];
        }

        /// <summary>
        /// Package IDs of the format's highest version, or empty for an unknown format.
        /// </summary>
        internal IEnumerable<uint> GetPackageIDs(FormatID formatID)
        {
            if (!packageIDs.ContainsKey(formatID))
            {
                return Enumerable.Empty<uint>();
            }

            return packageIDs[formatID][highestVersion[formatID]];
        }

        internal IEnumerable<uint> GetPackageIDs(FormatID formatID, Version version)
        {
            if (!packageIDs.ContainsKey(formatID))
            {
                return Enumerable.Empty<uint>();
            }

            if (!packageIDs[formatID].ContainsKey(version))
            {
                return Enumerable.Empty<uint>();
            }

            return packageIDs[formatID][version];
        }

        /// <summary>
        /// Channel names of the format's highest version, or empty for an unknown format.
        /// </summary>
        internal IEnumerable<string> GetChannelNames(FormatID formatID)
        {
            if (!channelNames.ContainsKey(formatID))
            {
                return Enumerable.Empty<string>();
            }
            return channelNames[formatID][highestVersion[formatID]];
        }

        internal IEnumerable<string> GetChannelNames(FormatID formatID, Version version)
        {
            if (!channelNames.ContainsKey(formatID))
            {
                return Enumerable.Empty<string>();
            }
            if (!channelNames[formatID].ContainsKey(version))
            {
                return Enumerable.Empty<string>();
            }

            return channelNames[formatID][version];
        }
        /// <summary>
        /// Package names of the format's highest version, or empty for an unknown format.
        /// </summary>
        internal IEnumerable<string> GetPackageNames(FormatID formatID)
        {
            if (!packageNames.ContainsKey(formatID))
            {
                return Enumerable.Empty<string>();
            }

            return packageNames[formatID][highestVersion[formatID]];
        }

        internal IEnumerable<string> GetPackageNames(FormatID formatID, Version version)
        {
            if (!packageNames.ContainsKey(formatID))
            {
                return Enumerable.Empty<string>();
            }
            if (!packageNames[formatID].ContainsKey(version))
            {
                return Enumerable.Empty<string>();
            }

            return packageNames[formatID][version];
        }
    }
}
