/*
 * Delegate shapes for packet handlers and for result or error reports.
 */
namespace AS
{
    public delegate short PacketReceiveCallback(ushort minor, object data, bool isError);

    public delegate void PacketResultOrErrorCallback(ushort major, ushort minor, short result, string errorMsg);
}
