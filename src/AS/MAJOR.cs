namespace AS.Define
{
    // Packet major ids; none is used yet.
    public enum MAJOR : ushort
    {
    }
}
