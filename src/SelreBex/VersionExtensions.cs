/*
 * Compares and selects System.Version values by the elements Major, Minor, Build and Revision,
 * chosen with VersionElement flags. EqualOrHighest narrows a list one element at a time, and
 * HigherOrEqual tests one pair element by element. Both turn each flag into an array position,
 * through _versionElementIndex or IndexOfVersionElement. InRange checks a version against two
 * bounds, each of which can be inclusive or exclusive, and Parse builds a version from four stored
 * entries in reverse order.
 */
namespace SelreBex
{
    public static class VersionExtensions
    {
        /// <summary>
        /// Turns the single VersionElement values into positions 0 to 3. Revision is 4 as a flag
        /// but 3 as a position.
        /// </summary>
        private static Dictionary<VersionElement, int> _versionElementIndex = new()
        {
            {VersionElement.Major, 0},
            {VersionElement.Minor, 1},
            {VersionElement.Build, 2},
            {VersionElement.Revision, 3},
        };

        /// <summary>
        /// Compares a given Version to a list of versions.
        /// passing enums. Returns either the highest/equal version to the given one.
        /// </summary>
        /// <param name="versionToCompare">Version to Compare.</param>
        /// <param name="versions">List of versions.</param>
        /// <param name="EqualElements"> elements one or more enum or-ed. example : version.EqualOrHighest(listOfVersion, VersionElement.Major | VersionElement.Minor ) </param>
        public static Version? EqualOrHighest(this Version versionToCompare, List<Version> versions, VersionElement EqualElements = VersionElement.Major)
        {
            // An undefined Build or Revision is -1 in Version and is compared as -1.
            var versionElements = new List<int>() { versionToCompare.Major, versionToCompare.Minor, versionToCompare.Build, versionToCompare.Revision };

            var versionLists = new List<List<int>>();

            foreach (var version in versions.Where(v => v.CompareTo(versionToCompare) <= 0))
            {
                versionLists.Add(new List<int>() { version.Major, version.Minor, version.Build, version.Revision });
            }

            // once a higher element is below the asked one, the lower elements may take any value
            bool lowerElementFree = false;

            // Enum.GetValues returns Major, Minor, Build and Revision in ascending value order, so
            // higher elements are narrowed before lower ones. Each pass replaces versionLists with
            // the versions that remain.
            foreach (VersionElement versionElement in Enum.GetValues(typeof(VersionElement)))
            {
                List<List<int>> EqualOrHighestTmp = new List<List<int>>();

                //if equality shall be proofed
                if (EqualElements.HasFlag(versionElement))
                {
                    foreach (var element in versionLists)
                    {
                        if (element[_versionElementIndex[versionElement]] == versionElements[_versionElementIndex[versionElement]])
                        {
                            EqualOrHighestTmp.Add(element);
                        }
                    }
                }
                else
                {
                    int highestElement = -1;
                    // While every higher element has matched the target, a candidate may not
                    // exceed the target's value here. Once one has fallen below, any value is
                    // allowed. In the example, Minor's bound is 3 and the highest value present is
                    // 1, so both stay and lowerElementFree turns true. Build then picks 7 with no
                    // bound, and the result is 2.1.7.0.
                    int upperBound = lowerElementFree ? int.MaxValue : versionElements[_versionElementIndex[versionElement]];

                    versionLists = versionLists.OrderBy(x => x[_versionElementIndex[versionElement]]).ToList();

                    foreach (var element in versionLists)
                    {

                        // A strictly higher value within the bound starts a new group of ties, and
                        // equal values join that group.
                        if ((element[_versionElementIndex[versionElement]] > highestElement) && (element[_versionElementIndex[versionElement]] <= upperBound))
                        {
                            highestElement = element[_versionElementIndex[versionElement]];
                            EqualOrHighestTmp.Clear();
                            EqualOrHighestTmp.Add(element);
                        }
                        else if (element[_versionElementIndex[versionElement]] == highestElement)
                        {
                            EqualOrHighestTmp.Add(element);
                        }

                    }
                    lowerElementFree |= highestElement < versionElements[_versionElementIndex[versionElement]];
                }

                // If no candidate remains at any element, for example when the list is empty or
                // every version is higher, the result is null.
                if (EqualOrHighestTmp.Count == 0)
                {
                    return null;
                }
                versionLists = EqualOrHighestTmp;

            }
            
            // At this point the remaining versions agree on all four elements. More than one means
            // the list holds equal versions, and null is returned.
            if (versionLists.Count != 1)
            {
                return null;
            }

            return versions.First(v => new List<int>() { v.Major, v.Minor, v.Build, v.Revision }.SequenceEqual(versionLists[0]));


        }


        /// <summary>
        /// Compares if a version is in a range of two other versions
        /// </summary>
        /// <exception cref="ArgumentException"></exception>
        public static bool InRange(this Version toCompare, Version minVersion, Version maxVersion, bool equalMinVersion = false, bool equalMaxVersion = false)
        {
            // A null argument throws ArgumentNullException, and a minimum above the maximum throws
            // ArgumentException.
            if (toCompare == null || minVersion == null || maxVersion == null)
            {
                throw new ArgumentNullException();
            }

            if (minVersion.CompareTo(maxVersion) > 0)
            {
                throw new ArgumentException("Min version cannot be greater than max version.");
            }

            // For an exclusive bound, CompareTo must be at least 1 against minVersion or at most
            // -1 against maxVersion; an inclusive bound also accepts 0. For example, 1.0 tested
            // against 1.0 to 2.0 is false unless equalMinVersion is true.
            var minOffset = equalMinVersion ? 0 : 1;

            var maxOffset = equalMaxVersion ? 0 : -1;

            return (toCompare.CompareTo(minVersion) >= minOffset) &&
                   (toCompare.CompareTo(maxVersion) <= maxOffset);

        }

        /// <summary>
        /// Assigns -1 values to 0 if any occur
        /// </summary>
        public static Version FillWithZeros(this Version toFill) => new Version(toFill.Major != -1 ? toFill.Major : 0, toFill.Minor != -1 ? toFill.Minor : 0, toFill.Build != -1 ? toFill.Build : 0, toFill.Revision != -1 ? toFill.Revision : 0);

        /// <summary>
        /// Needs at least four entries stored lowest element first, so {4, 3, 2, 1} gives 1.2.3.4.
        /// </summary>
        public static Version Parse(byte[] data) => new Version(data[3], data[2], data[1], data[0]);

        /// <summary>
        /// Each char becomes its numeric code, not the digit it shows, so '1' gives 49.
        /// </summary>
        public static Version Parse(char[] data) => new Version(data[3], data[2], data[1], data[0]);

        /// <summary>
        /// this funtion compares a version to another. Choose the elements to be compared.
        /// checks for example:  
        /// this.major >= comparingVersion.major  &&
        /// this.minor == comparingVersion.minor &&
        /// this.revision == comparingVersion.revision
        /// <code>version.HigherOrEqual(param, VersionElement.Major)</code>
        /// </summary>
        /// <param name="EqualElements">element to compare</param>
        public static bool HigherOrEqual(this Version versionToCompare, Version version, VersionElement EqualElements)
        {
            var thisElements = new int[] { versionToCompare.Major, versionToCompare.Minor, versionToCompare.Build, versionToCompare.Revision };


            var comparingVersionElements = new int[] { version.Major, version.Minor, version.Build, version.Revision };

            foreach (VersionElement versionElement in Enum.GetValues(typeof(VersionElement)))
            {

                //if equality shall be proofed
                if (EqualElements.HasFlag(versionElement))
                {
                    if (thisElements[IndexOfVersionElement(versionElement)] != comparingVersionElements[IndexOfVersionElement(versionElement)])
                    {
                        return false;
                    }

                    continue;
                }
                //if higher or equal shall be proofed
                else if (thisElements[IndexOfVersionElement(versionElement)] < comparingVersionElements[IndexOfVersionElement(versionElement)])
                {
                    return false;

                }
            }
            return true;
        }
        /// <summary>
        /// Major, Minor and Build already equal their positions, and Revision's value 4 is moved to
        /// 3. Any other value returns 99, but HigherOrEqual passes only single values from
        /// Enum.GetValues.
        /// </summary>
        private static int IndexOfVersionElement(VersionElement versionElement)
        {
            var idx = 99;
            switch (versionElement)
            {
                case VersionElement.Major:
                case VersionElement.Minor:
                case VersionElement.Build:
                    idx = (int)versionElement;
                    break;
                case VersionElement.Revision:
                    idx = 3;
                    break;
                default:
                    break;
            }
            return idx;
        }
    }
}
