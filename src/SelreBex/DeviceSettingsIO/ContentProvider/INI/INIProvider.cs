/*
 * Parses INI text into named groups and converts single entries into typed values. LoadPath and
 * LoadContent run the same line loop. A bracketed line selects the current group, or creates it. A
 * 'key = value' line is added to that group. Every other line goes into the invalid list,
 * including lines that come before the first header. Loading more than once merges into the same
 * groups, and later keys overwrite earlier ones. ParseINIValue then returns a ContentItem marked
 * Valid or ParsingError.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection.PortableExecutable;

namespace SelreBex.DeviceSettingsIO.ContentProvider.INI
{
    /// <summary>
    /// INIProvider contains INIGroups
    /// </summary>
    public class INIProvider
    {
        #region Properties

        public IEnumerable<string> INIGroups => _INIGroups.Keys;

        private Dictionary<string, INIGroup> _INIGroups = new Dictionary<string, INIGroup>();
        /// <summary>
        /// Collects blank lines, lines without ' = ', and item lines that come before any group
        /// header.
        /// </summary>
        private List<string> _invalidLines = new List<string>();
        #endregion

        #region Methods
        public void LoadPath(string path)
        {
            using (StreamReader sr = new StreamReader(path))
            {
                string line;
                INIGroup current = null;
                while ((line = sr.ReadLine()) != null)
                {
                    INIGroup group = tryExamineGroup(line);

                    if (group == null)
                    {
                        var (key, item) = tryExamineItem(line);
                        // An item needs a current group, so any item that appears before the first
                        // header is treated as invalid.
                        if (key == string.Empty || item == string.Empty || current == null)
                        {
                            _invalidLines.Add(line);
                        }
                        else
                        {
                            current.AddItem(key, item);
                        }
                    }
                    else
                    {
                        // A repeated header reuses the stored group, so its items merge. Only a
                        // new name stores the freshly built group.
                        if (!_INIGroups.TryGetValue(group.GroupName, out current))
                            _INIGroups.Add(group.GroupName, current = group);
                    }
                }
            }
        }
        public void LoadContent(string content)
        {
            // '\r\n' is listed first, so a Windows line break splits once and does not leave an
            // empty line in between. A trailing line break still produces one empty final line,
            // which goes to the invalid list.
            var lines = content.Split(new[] { "\r\n", "\r", "\n" }, StringSplitOptions.None);
            INIGroup current = null;
            foreach (var line in lines)
            {
                INIGroup group = tryExamineGroup(line);

                if (group == null)
                {
                    var (key, item) = tryExamineItem(line);
                    if (key == string.Empty || item == string.Empty || current == null)
                    {
                        _invalidLines.Add(line);
                    }
                    else
                    {
                        current.AddItem(key, item);
                    }
                }
                else
                {
                    if (!_INIGroups.TryGetValue(group.GroupName, out current))
                        _INIGroups.Add(group.GroupName, current = group);
                }
            }
        }

        public INIGroup GetINIGroup(string key)
        {
            if (_INIGroups.TryGetValue(key, out INIGroup iNIGroup))
            {
                return iNIGroup;
            }
            return null;
        }

        private INIGroup tryExamineGroup(string line)
        {
            if (line.StartsWith("[") && line.EndsWith("]"))
            {
                // Trim strips every leading '[' and trailing ']', so '[[Name]]' becomes 'Name' and
                // '[]' gives an empty group name.
                return new INIGroup(line.Trim('[', ']'));
            }

            return null;
        }

        private (string, string) tryExamineItem(string line)
        {
            if (line.Contains(" = "))
            {
                // Splits at the first ' = ', spaces included. 'Rate = 100' gives ('Rate', '100')
                // and 'A = B = C' gives ('A', 'B = C'). 'Rate=100' has no separator and is
                // rejected. The key keeps any leading whitespace.
                int separatorIndex = line.IndexOf(" = ");

                string itemKey = line.Substring(0, separatorIndex);
                string itemValue = line.Substring(separatorIndex + 3);

                if (itemKey != string.Empty && itemValue != string.Empty)
                {
                    return (itemKey, itemValue);
                }
                else
                {
                    return (string.Empty, string.Empty);
                }
            }
            else
            {
                return (string.Empty, string.Empty);
            }
        }

        /// <summary>
        /// The branch is chosen by the runtime type of defaultValue, not by T. Conversion errors
        /// inside the try return ParsingError together with defaultValue.
        /// </summary>
        public ContentItem<T> ParseINIValue<T>(string groupKey, string ItemKey, T defaultValue)
        {
            INIGroup groupItem = GetINIGroup(groupKey);
            if (groupItem == null)
            {
                return new ContentItem<T>(ContentState.ParsingError, defaultValue);
            }

            string itemValue = string.Empty;
            // A Version is spread over four keys, so its plain key is not looked up and itemValue
            // stays empty.
            if (typeof(T) != typeof(Version))
            {
                itemValue = groupItem.GetItem(ItemKey);

                if (itemValue == string.Empty)
                {
                    return new ContentItem<T>(ContentState.ParsingError, defaultValue);
                }
            }

            try
            {
                switch (defaultValue)
                {
                    case double:
                        {
                            return new ContentItem<T>(ContentState.Valid, (T)Convert.ChangeType(itemValue, typeof(T), CultureInfo.InvariantCulture));
                        }
                    case bool:
                        // Only the exact text '1' gives true. '0', 'true' or any other text gives
                        // false, still marked Valid.
                        return new ContentItem<T>(ContentState.Valid, (T)(object)itemValue.Equals("1"));
                    case int or string or float or uint:
                        return new ContentItem<T>(ContentState.Valid, (T)Convert.ChangeType(itemValue, typeof(T), CultureInfo.InvariantCulture));
                    case IPAddress:
                        // '0' maps to 0.0.0.0. Otherwise the first and last characters are dropped
                        // and commas become dots, so '[a,b,c,d]' is parsed as 'a.b.c.d'.
                        if (itemValue == "0")
                        {
                            return new ContentItem<T>(ContentState.Valid, (T)(object)IPAddress.Parse("0.0.0.0"));
                        }
                        else
                        {
                            return new ContentItem<T>(ContentState.Valid, (T)(object)IPAddress.Parse(itemValue.Substring(1, itemValue.Length - 2).Replace(',', '.')));
                        }
                    case Version:
                        {
                            // Reads '<key> ID0' to '<key> ID3' and joins them with dots, so the
                            // parts 1, 2, 0 and 5 give 1.2.0.5. A missing part leaves an empty
                            // segment, the Version constructor throws, and the catch returns
                            // ParsingError.
                            Version version = new Version($"{groupItem.GetItem(ItemKey + " ID0")}.{groupItem.GetItem(ItemKey + " ID1")}.{groupItem.GetItem(ItemKey + " ID2")}.{groupItem.GetItem(ItemKey + " ID3")}");
                            return new ContentItem<T>(ContentState.Valid, (T)(object)version);
                        }
                    default:
                        // Any other type, including a null default, is handled as an enum parsed
                        // from a name or a number. A type that is not an enum throws, which ends
                        // in ParsingError.
                        return new ContentItem<T>(ContentState.Valid, (T)Enum.Parse(typeof(T), itemValue));
                }
            }
            catch
            {
                return new ContentItem<T>(ContentState.ParsingError, defaultValue);
            }
        }

        private string getItem(string groupKey, string itemKey)
        {
            return GetINIGroup(groupKey).GetItem(itemKey);
        }
        #endregion
    }
}
