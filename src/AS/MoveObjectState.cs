namespace AS
{
    // Appear is 0: an object that does not start hidden is already in place.
    public enum MoveObjectState
    {
        Appear,
        Disappear,
    }
}
