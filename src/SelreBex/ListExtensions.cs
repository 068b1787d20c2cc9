namespace SelreBex
{
    public static class ListExtensions
    {
        /// <summary>
        ///Checks if the List is null or empty
        /// </summary>
        /// <param name="list">object to check</param>
        /// <returns>bool</returns>
        public static bool IsNullOrEmpty<T>(this List<T> list)
        {
            // Null is tested first so Count is never read on a null list.
            if (list == null)
            {
                return true;
            }
            if (list.Count == 0)  
            {
                return true;
            }
            return false;  // Else it isnt
        }
    }
}
