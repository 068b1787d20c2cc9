namespace SelreBex
{
    /// <summary>
    /// Negative odd numbers give remainder -1, which is still not 0, so IsEven stays correct for
    /// them.
    /// </summary>
    public static class IntExtensions
    {
        /// <summary>
        /// Determines whether an integer is even by modulo.
        /// </summary>
        /// <param name="numberToCheck">integer to check.</param>
        /// <returns>bool.</returns>
        public static bool IsEven(this int numberToCheck) => (numberToCheck % 2) == 0;
    }
}
