/*
 * Contract for receivers of a packet result, addressed by major and minor codes.
 */
namespace AS
{
    public interface IPacketCallbackBase
    {
        bool ValidPacketRecvState { get; }
        void PacketResultCallback(ushort major, ushort minor, short result);
    }
}
