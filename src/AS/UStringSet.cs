using System;
using System.Numerics;

namespace AS
{
    /// <summary>
    /// The writing half of UString: Set writes in place into UnsafeText and raises Length;
    /// the buffer is replaced by a larger one when it is full. Each _set returns the number of
    /// chars written, which equals the matching _cnt.
    /// </summary>
    public partial class UString
    {
        public void Set(string src, int srcIndex, int dstIndex, int count)
        {
            Set(src.AsSpan(srcIndex, count), dstIndex);
        }

        public void Set(char[] src, int srcIndex, int dstIndex, int count)
        {
            Set(new ReadOnlySpan<char>(src, srcIndex, count), dstIndex);
        }

        public unsafe void Set(char c, int index)
        {
            Reserve(index + 1);
            fixed (char* text = UnsafeText)
            {
                text[index] = c;
            }
            Length = Math.Max(Length, index + 1);
        }

        private unsafe void Set(ReadOnlySpan<char> src, int dstIndex)
        {
            Reserve(dstIndex + src.Length);
            fixed (char* text = UnsafeText)
            {
                src.CopyTo(new Span<char>(text + dstIndex, src.Length));
            }
            Length = Math.Max(Length, dstIndex + src.Length);
        }

        private unsafe void Reserve(int size)
        {
            if (size <= Capacity)
            {
                return;
            }

            int capacity = Math.Max(size, Capacity * 2);
            string text = new string('\0', capacity);
            fixed (char* dst = text)
            {
                UnsafeText.AsSpan().CopyTo(new Span<char>(dst, capacity));
            }
            UnsafeText = text;
            Capacity = capacity;
        }

        /// <summary>
        /// Copies the text and replaces each {n} with args[n]; other braces stay as they are.
        /// </summary>
        public unsafe UString AppendFormat(string fmtText, ref StructArray<object> args)
        {
            int i = 0;
            while (i < fmtText.Length)
            {
                int close = fmtText[i] == '{' ? fmtText.IndexOf('}', i + 1) : -1;
                int n;
                if (close > i && int.TryParse(fmtText.AsSpan(i + 1, close - i - 1), out n) && n >= 0 && n < args.Length)
                {
                    object arg = args[n];
                    Reserve(Length + _cntObject(arg));
                    fixed (char* text = UnsafeText)
                    {
                        Length += _setObject(text, arg, Length);
                    }
                    i = close + 1;
                }
                else
                {
                    Set(fmtText[i], Length);
                    ++i;
                }
            }

            return this;
        }

        unsafe int _set(char* text, string src, int offset, int length)
        {
            src.AsSpan(0, length).CopyTo(new Span<char>(text + offset, length));
            return length;
        }

        unsafe int _set(char* text, char[] src, int offset, int length)
        {
            new ReadOnlySpan<char>(src, 0, length).CopyTo(new Span<char>(text + offset, length));
            return length;
        }

        unsafe int _set(char* text, char c, int offset)
        {
            text[offset] = c;
            return 1;
        }

        unsafe int _set(char* text, int n, int offset) { return _setInteger(text, n, offset); }
        unsafe int _set(char* text, short n, int offset) { return _setInteger(text, n, offset); }
        unsafe int _set(char* text, long n, int offset) { return _setInteger(text, n, offset); }
        unsafe int _set(char* text, ulong n, int offset) { return _setInteger(text, n, offset); }
        unsafe int _set(char* text, sbyte n, int offset) { return _setInteger(text, n, offset); }
        unsafe int _set(char* text, float rn, int offset) { return _setReal(text, rn, offset); }
        unsafe int _set(char* text, double rn, int offset) { return _setReal(text, rn, offset); }
        unsafe int _set(char* text, decimal rn, int offset) { return _setReal(text, rn, offset); }

        // Sign and digits, counted the way _cnt counts them.
        unsafe int _setInteger<T>(char* text, T n, int offset) where T : IBinaryInteger<T>
        {
            int start = offset;
            if (n < T.Zero)
            {
                text[offset++] = '-';
                n = -n;
            }

            T ten = T.CreateTruncating(10);
            int digits = 0;
            T rest = n;
            do
            {
                ++digits;
            }
            while ((rest /= ten) > T.Zero);

            for (int i = digits - 1; i >= 0; --i)
            {
                text[offset + i] = (char)('0' + int.CreateTruncating(n % ten));
                n /= ten;
            }

            return offset + digits - start;
        }

        // Sign, integer digits, '.', then one fraction digit per (rn * 10) % 1 step (at least one).
        unsafe int _setReal<T>(char* text, T rn, int offset) where T : IFloatingPoint<T>
        {
            int start = offset;
            if (rn < T.Zero)
            {
                text[offset++] = '-';
                rn = -rn;
            }

            offset += _setInteger(text, ulong.CreateTruncating(rn), offset);

            T ten = T.CreateTruncating(10);
            rn = rn % T.One;
            text[offset++] = '.';
            do
            {
                rn = rn * ten;
                text[offset++] = (char)('0' + int.CreateTruncating(rn));
                rn = rn % T.One;
            }
            while (rn > T.Zero);

            return offset - start;
        }
    }
}
