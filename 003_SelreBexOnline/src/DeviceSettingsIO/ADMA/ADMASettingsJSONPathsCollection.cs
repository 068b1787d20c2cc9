using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace SelreBex.DeviceSettingsIO.ADMA
{
    /// <summary>The ADMA settings JSON paths collection.</summary>
    public static partial class ADMASettingsJSONPathsCollection
    {
        #region Constants and Fields

        /// <summary>ADMA version 30.10.0.0 paths.</summary>
        private static readonly IReadOnlyDictionary<JSONTag, string> _v30_10_0_0_Paths = new ReadOnlyDictionary<JSONTag, string>(new Dictionary<JSONTag, string>()
        {
            { JSONTag.SystemInformation_FWNo, "FWNo" },
        });

        /// <summary>ADMA version 35.1.0.17 paths.</summary>
        private static readonly IReadOnlyDictionary<JSONTag, string> _v35_1_0_17_Paths = new ReadOnlyDictionary<JSONTag, string>(new Dictionary<JSONTag, string>() {
            { JSONTag.SystemInformation_FWNo, "Status.SystemInformation.FwVersion" },
        });

        /// <summary>ADMA version 35.2.0.0 paths.</summary>
        private static readonly IReadOnlyDictionary<JSONTag, string> _v35_2_0_0_Paths = new ReadOnlyDictionary<JSONTag, string>(new Dictionary<JSONTag, string>() {
            { JSONTag.SystemInformation_FWNo, "Status.SystemInformation.FwVersion" },
        });

        /// <summary>ADMA version 35.3.0.10 paths.</summary>
        private static readonly IReadOnlyDictionary<JSONTag, string> _v35_3_0_10_Paths = new ReadOnlyDictionary<JSONTag, string>(new Dictionary<JSONTag, string>() {
            { JSONTag.SystemInformation_FWNo, "Status.SystemInformation.FwVersion" },
        });

        /// <summary>ADMA version 35.3.0.14 paths.</summary>
        private static readonly IReadOnlyDictionary<JSONTag, string> _v35_3_0_14_Paths = new ReadOnlyDictionary<JSONTag, string>(new Dictionary<JSONTag, string>() {
            { JSONTag.SystemInformation_FWNo, "Status.SystemInformation.FwVersion" },
        });

        /// <summary>ADMA version 35.3.1.6 paths.</summary>
        private static readonly IReadOnlyDictionary<JSONTag, string> _v35_3_1_6_Paths = new ReadOnlyDictionary<JSONTag, string>(new Dictionary<JSONTag, string>() {
            { JSONTag.SystemInformation_FWNo, "Status.SystemInformation.FwVersion" },
        });

        #endregion

        /// <summary>Gets the JSON path.</summary>
        /// <remarks>
        /// Returns empty if not found.
        /// </remarks>
        /// <param name="tag">The tag.</param>
        /// <param name="fwVersion">The firmware version.</param>
        /// <returns>The JSON path.</returns>
        public static string GetJSONPath(JSONTag tag, Version fwVersion)
        {
            if (tag== JSONTag.SystemInformation_FWNo)
            {
                return GetJSONPath(tag, _v30_10_0_0_Paths);
            }

            ArgumentNullException.ThrowIfNull(fwVersion);

            if (fwVersion.CompareTo(new Version("35.3.1.6")) >= 0)
            {
                return GetJSONPath(tag, _v35_3_1_6_Paths);
            }
            if (fwVersion.CompareTo(new Version("35.3.0.14"))>=0)
            {
                return GetJSONPath(tag, _v35_3_0_14_Paths);
            }
            if (fwVersion.CompareTo(new Version("35.3.0.10"))>=0)
            {
                return GetJSONPath(tag, _v35_3_0_10_Paths);
            }
            if (fwVersion.CompareTo(new Version("35.2.0.0"))>=0)
            {
                return GetJSONPath(tag, _v35_2_0_0_Paths);
            }
            if (fwVersion.CompareTo(new Version("35.1.0.17"))>=0)
            {
                return GetJSONPath(tag, _v35_1_0_17_Paths);
            }
            return GetJSONPath(tag, _v30_10_0_0_Paths);
        }

        /// <summary>
        /// Gets the json path.
        /// </summary>
        /// <remarks>
        /// Returns empty if no path entry found.
        /// </remarks>
        /// <param name="tag">The tag.</param>
        /// <param name="paths">the paths dictionary.</param>
        /// <returns>the json path.</returns>
        private static string GetJSONPath(JSONTag tag, IReadOnlyDictionary<JSONTag,string> paths)
        {
            if (paths.ContainsKey(tag))
            {
                return paths[tag];
            }
            return string.Empty;
        }
    }
}
