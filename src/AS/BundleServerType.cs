/*
 * Lists the two bundle server kinds, DQ and LIVE.
 */
namespace AS
{
    public enum BundleServerType
    {
        DQ,
        LIVE,
    }
}
