namespace AS
{
    // None (0) means the panel is closed.
    public enum ThumbnailType
    {
        None,
        Parts,
        Motion,
        BG,
        Preset,
        SpeechBubble,
        Decoration_2D,
        Decoration_3D,
        Character,
        DecorationSave,
        Item = Parts,
    }
}
