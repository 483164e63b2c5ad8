// Holds the tween kinds and loop modes that TweenerSession uses.
public class TweenSession
{
    /// <summary>
    /// Members are numbered from zero in declared order, so Move is the default, and inserting a
    /// member renumbers those after it, which shifts values Unity has serialized.
    /// </summary>
    public enum TweenType
    {
        Move,
        Rotate,
        Scale,
        LocalMove,
        LocalRotate,
        MoveX,
        MoveY,
        MoveZ,
        RotateX,
        RotateY,
        RotateZ,
        LocalMoveX,
        LocalMoveY,
        LocalMoveZ,
        LocalRotateX,
        LocalRotateY,
        LocalRotateZ,
        ScaleX,
        ScaleY,
        ScaleZ,
        Color,
        ColorTarget,
        ColorAlpha,
        ToggleActive,
        ToggleRenderer,
        CanvasGroupAlpha,
    }

    /// <summary>
    /// None is the default value zero.
    /// </summary>
    public enum LoopType
    {
        None,
        LoopOnce,
        Clamp,
        PingPong,
    }
}
