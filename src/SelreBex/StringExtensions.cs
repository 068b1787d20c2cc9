/*
 * Reports whether a string array holds the same string twice, using a set of the strings already
 * seen.
 */
namespace SelreBex
{
    public static class StringExtensions
    {
        public static bool ContainsEqualStrings(this string[] strings)
        {
            HashSet<string> stringsSet = [];
            foreach (var stringToCheck in strings)
            {
                // The check stops at the first repeat, so {"a","b","a"} returns true at the third
                // item. An empty array returns false.
                if (stringsSet.Contains(stringToCheck))
                {
                    return true;
                }
                stringsSet.Add(stringToCheck);
            }
            return false;
        }
    }
}
