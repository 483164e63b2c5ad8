/// <summary>
/// Bottom icon kinds; None is value zero, the default.
/// </summary>
public enum BottomIcon_Type
{
    None,
    Character,
    BG,
    Decoration_2D,
    Decoration_3D,
    SpeechBubble,
    Motion,
    Preset,
}
