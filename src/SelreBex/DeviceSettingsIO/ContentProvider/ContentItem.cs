/*
 * Pairs the outcome of a read with its value. Both are fixed in the constructor, so callers check
 * ResultState before using Item.
 */
namespace SelreBex.DeviceSettingsIO.ContentProvider
{
    public class ContentItem<I>
    {
        #region Properties
        public ContentState ResultState { get; }

        public I Item { get; }
        #endregion

        #region Cosntructor
        public ContentItem(ContentState resultState, I item)
        {
            ResultState = resultState;
            Item = item;
        }
        #endregion
    }
}
