/*
 * Purchase kinds; Free is value zero and so the default.
 */
namespace AS
{
    public enum PurchaseType
    {
        Free,
        AD,
        Package,
    }
}
