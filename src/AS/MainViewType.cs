/*
 * Main view kinds; Avatar shares Character's value, so the two compare equal.
 */
namespace AS
{
    public enum MainViewType
    {
        None,
        Character,
        Decoration,
        Decoration_ThumbnailUI,
        Avatar = Character,
    }
}
