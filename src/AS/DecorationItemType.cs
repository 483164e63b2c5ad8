/*
 * Categories of decoration item, from BG and UI to Pet.
 */
namespace AS
{
    public enum DecorationItemType
    {
        BG,
        UI,
        Speech_Bubble,
        Vehicle,
        Pet,
    }
}
