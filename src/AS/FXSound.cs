/*
 * Names sound clips; SoundManager loads one per name except None.
 */
namespace AS
{
    public enum FXSound
    {
        None,
        BGM,
        Btn_Click,
        Capture,
    }

    public static class FX
    {
        public const FXSound None = FXSound.None;
    }
}
