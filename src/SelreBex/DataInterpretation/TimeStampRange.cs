/*
 * Ties an index span to one timestamp; SubOffset moves both ends by the same amount, so 10..20
 * minus 15 gives -5..5.
 */
using System;

namespace SelreBex.DataInterpretation
{
    public class TimeStampRange
    {
        public TimeStampRange(int indexBegin, int indexEnd, DateTime timeStamp)
        {
            this.IndexBegin = indexBegin;
            this.IndexEnd = indexEnd;
            this.TimeStamp = timeStamp;
        }

        public int IndexBegin { get; set; }

        public int IndexEnd { get; set; }

        public DateTime TimeStamp { get; internal set; }

        /// <summary>
        /// Looks only at IndexEnd, so a span of -5..5 counts as not negative.
        /// </summary>
        public bool IsIndexNegative
        {
            get { return IndexEnd < 0; }
        }

        public void SubOffset(int offset)
        {
            IndexBegin -= offset;
            IndexEnd -= offset;
        }
    }
}
