using System.Text;

namespace SelreBex
{
    public static class StringBuilderExtensions
    {
        /// <summary>
        /// Trim a stringBuilder after passed char. 
        /// </summary>
        public static StringBuilder Trim(this StringBuilder sb, char trimChar)
        {
            // Trims trimChar from both ends in place and returns the same instance. An input made
            // only of trimChar ends up empty.
            if (sb.Length == 0)
            {
                return sb;
            }

            int start = 0;
            int end = sb.Length - 1;

            while (start <= end && sb[start] == trimChar)
            {
                start++;
            }

            while (end >= start && sb[end] == trimChar)
            {
                end--;
            }

            if (start > end)
            {
                sb.Clear();
            }
            else
            {
                if (start > 0)
                {
                    sb.Remove(0, start);
                }

                // After the prefix is removed, the kept text occupies indices 0 to end-start. For
                // "xxabx" trimmed of 'x': start 2, end 3, the prefix removal leaves "abx", and one
                // character is removed at index 2, giving "ab".
                if (end - start < sb.Length - 1)
                {
                    sb.Remove(end + 1 - start, sb.Length - (end + 1 - start));
                }
            }

            return sb;
        }
        /// <summary>
        /// Determines whether the specified StringBuilder ends with the specified character.
        /// Supports only <paramref name="sb"/> not equal null else it throws an ArgumentNullException.
        /// </summary>
        /// <param name="sb">The StringBuilder to check.</param>
        /// <param name="value">The character to check for at the end of the StringBuilder.</param>
        /// <returns><c>true</c> if the StringBuilder ends with the specified character; otherwise, <c>false</c>.</returns>
        /// <exception cref="ArgumentNullException">Thrown when the StringBuilder is null.</exception>
        public static bool EndsWith(this StringBuilder sb, char value)
        {
            if (sb == null)
                throw new ArgumentNullException(nameof(sb));

            // An empty builder has no last character, so the result is false for every value.
            if (sb.Length == 0)
                return false;

            return sb[sb.Length - 1] == value;
        }
    }
}
