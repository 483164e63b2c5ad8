/*
 * Data for one saved-decoration slot: its type and the index of the saved data.
 */
namespace AS
{
    public class DecorationThumbnailScrollInfo
    {
        public DecorationThumbnailScrollType ScrollType;
        public int DecorationDataIndex;
    }

}
