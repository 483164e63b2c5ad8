/*
 * Points in the frame loop at which a delayed call can run.
 */
namespace AS
{
    public enum InvokeDelayType
    {
        NextFrame,
        EndOfFrame,
        FixedUpdate,
    }
}
