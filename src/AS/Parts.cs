using System;

namespace AS
{
    // Avatar slots; a set covers the slots it replaces.
    [Flags]
    public enum Parts
    {
        None = 0,
        Hair = 1 << 0,
        Face = 1 << 1,
        Top = 1 << 2,
        Bottom = 1 << 3,
        Shoes = 1 << 4,
        Accessory = 1 << 5,
        Set = Top | Bottom,
    }
}
