/*
 * Numbers the points of interest POI1 to POI8 as 1 to 8, with None as zero.
 */
namespace SelreBex
{
    public enum ADMAPOIs
    {
        None = 0,
        POI1 = 1,
        POI2 = 2,
        POI3 = 3,
        POI4 = 4,
        POI5 = 5,
        POI6 = 6,
        POI7 = 7,
        POI8 = 8
    }
}
