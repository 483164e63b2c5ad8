namespace AS
{
    // NoneItem is the save slot (cast to int in the list data); Plus and Thumbnail are the names the slot UI uses.
    public enum DecorationThumbnailScrollType
    {
        NoneItem = -1,
        None = 0,
        Item,
        Plus = NoneItem,
        Thumbnail = Item,
    }
}
