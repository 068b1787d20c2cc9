using System.Reflection;

namespace SelreBex
{
    public static class EnumExtensions 
    {
        /// <summary>
        /// Checks (bitwise) if a passed combination of multiple flags is true for a flag enum
        /// </summary>
        /// <param name="enumToCompare">enumToCompare.</param>
        /// <param name="flags">flags.</param>
        public static bool EqualOneOrMoreFlag(this Enum enumToCompare, Enum flags)
        {
            // Different enum types, or either one lacking [Flags], give false rather than an
            // exception.
            if (flags.GetType() == enumToCompare.GetType() && flags.GetType().GetCustomAttributes<FlagsAttribute>().Any() && enumToCompare.GetType().GetCustomAttributes<FlagsAttribute>().Any())
            {
                // Selects the cast by underlying type name. Byte, SByte and the unsigned types
                // fall to the UInt64 branch.
                switch (Enum.GetUnderlyingType(flags.GetType()).Name)
                {
                    case "Int16":
                        if (((Int16)(object)enumToCompare & (Int16)(object)flags) > 0)
                        {
                            return true;
                        }
                        break;
                    case "Int32":
                        if (((Int32)(object)enumToCompare & (Int32)(object)flags) > 0)
                        {
                            return true;
                        }
                        break;
                    case "Int64":
                        if (((Int64)(object)enumToCompare & (Int64)(object)flags) > 0)
                        {
                            return true;
                        }
                        break;
                    default:
                        return (Convert.ToUInt64(enumToCompare) & Convert.ToUInt64(flags)) > 0;
                }
            }
            return false;
        }


        /// <summary>
        /// Checks if a enum compared to another enum has one flag, returns -1 if not exactly one Flag is true
        /// </summary>
        /// <param name="enumToCompare">enumToCompare.</param>
        /// <param name="flags">flags.</param>
        public static int HasOneFlag(this Enum enumToCompare, Enum flags)
        {

            // Zero or several bits set in enumToCompare give -1 before HasFlag is consulted.
            if (CountFlagsSet(enumToCompare) != 1)
            {
                return -1;
            }
            // Enum.HasFlag throws if flags is a different enum type.
            if (enumToCompare.HasFlag(flags))
            {
                return 1;
            }
            return 0;


        }

        /// <summary>
        /// Returns the number of Flags that are set
        /// </summary>
        public static int CountFlagsSet(this Enum enumToCount)
        {

            // Signed values are sign-extended, so an Int32-based value of -1 counts 64 bits.
            var value = Convert.ToInt64(enumToCount);
            int count = 0;

            // Tests all 64 bit positions. For example, 0b0101 counts 2.
            foreach (int bit in Enumerable.Range(0, sizeof(long) * 8))
            {
                if ((value & (1L << bit)) == (1L << bit))
                {
                    count++;
                }
            }

            return count;
        }
    }
}
