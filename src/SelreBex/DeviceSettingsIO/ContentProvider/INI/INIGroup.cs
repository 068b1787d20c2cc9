/*
 * Stores one named INI section as a map from key to value. Adding a key that already exists
 * overwrites its value, and looking up a missing key returns an empty string instead of throwing.
 */
using System.Collections;
using System.Collections.Generic;

namespace SelreBex.DeviceSettingsIO.ContentProvider.INI
{
    /// <summary>
    /// INI group
    /// </summary>
    public class INIGroup
    {
        #region Properties

        public string GroupName { get; }

        public IEnumerable<string> ItemNames => _INIItems.Keys;

        private Dictionary<string, string> _INIItems = new Dictionary<string, string>();
        #endregion

        public INIGroup(string groupName)
        {
            GroupName = groupName;
        }

        public string GetItem(string key)
        {
            if (_INIItems.TryGetValue(key, out string value))
            {
                return value;
            }
            // INIProvider only stores non-empty values, so an empty result means the key is
            // absent.
            return string.Empty;
        }

        internal void AddItem(string key, string value)
        {
            _INIItems[key] = value;
        }
    }
}
