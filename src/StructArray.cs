/*
 * A fixed-capacity value-type container of ten generic slots that exposes Length elements through
 * an indexer, so a short argument list can be passed without allocating an array. Slots beyond the
 * given values hold default(T).
 */
using System;

public struct StructArray<T>
{
    public StructArray(int len, T p0 = default(T), T p1 = default(T), T p2 = default(T), T p3 = default(T), T p4 = default(T), T p5 = default(T), T p6 = default(T), T p7 = default(T), T p8 = default(T), T p9 = default(T))
    {
        Length = len;
        a0 = p0;
        a1 = p1;
        a2 = p2;
        a3 = p3;
        a4 = p4;
        a5 = p5;
        a6 = p6;
        a7 = p7;
        a8 = p8;
        a9 = p9;
    }

    public int Length { get; private set; }

    public T this[int index]
    {
        get
        {
            // Reads are checked against Length. If Length is above 10, indexes from 10 up to
            // Length - 1 pass this check and fall through to default(T).
            if (index < 0 || index >= Length)
                throw new IndexOutOfRangeException(index + " > " + Length);
            switch (index)
            {
                case 0: return a0;
                case 1: return a1;
                case 2: return a2;
                case 3: return a3;
                case 4: return a4;
                case 5: return a5;
                case 6: return a6;
                case 7: return a7;
                case 8: return a8;
                case 9: return a9;
            }
            return default(T);
        }
        set
        {
            // Writes are checked only against the ten physical slots, not against Length.
            switch (index)
            {
                case 0: a0 = value; break;
                case 1: a1 = value; break;
                case 2: a2 = value; break;
                case 3: a3 = value; break;
                case 4: a4 = value; break;
                case 5: a5 = value; break;
                case 6: a6 = value; break;
                case 7: a7 = value; break;
                case 8: a8 = value; break;
                case 9: a9 = value; break;
                default:
                    throw new IndexOutOfRangeException(index + " > " + Length);
            }
        }
    }

    /// <summary>
    /// Ten separate fields keep storage inline in the struct. Capacity is fixed at ten elements.
    /// </summary>
    T a0;
    T a1;
    T a2;
    T a3;
    T a4;
    T a5;
    T a6;
    T a7;
    T a8;
    T a9;
}
