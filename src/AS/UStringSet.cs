using System;

namespace AS
{
	/// <summary>
	/// The writing half of UString: Set writes in place into UnsafeText and raises Length;
	/// the buffer is replaced by a larger one when it is full. Each _set returns the number of
	/// chars written, which equals the matching _cnt.
	/// </summary>
	public partial class UString
	{
		public unsafe void Set(string src, int srcIndex, int dstIndex, int count)
		{
			fixed (char* s = src)
			{
				Set(s + srcIndex, dstIndex, count);
			}
		}

		public unsafe void Set(char[] src, int srcIndex, int dstIndex, int count)
		{
			fixed (char* s = src)
			{
				Set(s + srcIndex, dstIndex, count);
			}
		}

		public unsafe void Set(char c, int index)
		{
			Set(&c, index, 1);
		}

		unsafe void Set(char* src, int dstIndex, int count)
		{
			Reserve(dstIndex + count);
			fixed (char* text = UnsafeText)
			{
				_set(text, src, dstIndex, count);
			}
			Length = Math.Max(Length, dstIndex + count);
		}

		void Reserve(int size)
		{
			if (size > Capacity)
			{
				Capacity = Math.Max(size, Capacity * 2);
				UnsafeText = UnsafeText.PadRight(Capacity, '\0');
			}
		}

		/// <summary>
		/// Copies the text and replaces each {n} with args[n]; other braces stay as they are.
		/// </summary>
		public unsafe UString AppendFormat(string fmtText, ref StructArray<object> args)
		{
			for (int i = 0; i < fmtText.Length; ++i)
			{
				int close = fmtText[i] == '{' ? fmtText.IndexOf('}', i + 1) : -1;
				int n;
				if (close > i && int.TryParse(fmtText.Substring(i + 1, close - i - 1), out n) && n >= 0 && n < args.Length)
				{
					object arg = args[n];
					Reserve(Length + _cntObject(arg));
					fixed (char* text = UnsafeText)
					{
						Length += _setObject(text, arg, Length);
					}
					i = close;
				}
				else
				{
					Set(fmtText[i], Length);
				}
			}

			return this;
		}

		unsafe int _set(char* text, char* src, int offset, int length)
		{
			for (int i = 0; i < length; ++i)
			{
				text[offset + i] = src[i];
			}
			return length;
		}

		unsafe int _set(char* text, string src, int offset, int length)
		{
			fixed (char* s = src)
			{
				return _set(text, s, offset, length);
			}
		}

		unsafe int _set(char* text, char[] src, int offset, int length)
		{
			fixed (char* s = src)
			{
				return _set(text, s, offset, length);
			}
		}

		unsafe int _set(char* text, char c, int offset)
		{
			return _set(text, &c, offset, 1);
		}

		/// <summary>
		/// The count comes from the _cnt of the caller's type, so the text written always fits
		/// what _cntObject reserved.
		/// </summary>
		unsafe int _set(char* text, sbyte n, int offset)
		{
			return _setDigits(text, n, offset, _cnt(n));
		}

		unsafe int _set(char* text, short n, int offset)
		{
			return _setDigits(text, n, offset, _cnt(n));
		}

		unsafe int _set(char* text, int n, int offset)
		{
			return _setDigits(text, n, offset, _cnt(n));
		}

		unsafe int _set(char* text, long n, int offset)
		{
			return _setDigits(text, n, offset, _cnt(n));
		}

		unsafe int _set(char* text, ulong n, int offset)
		{
			return _setDigits(text, n, offset, _cnt(n));
		}

		unsafe int _setDigits(char* text, long n, int offset, int count)
		{
			if (n < 0)
			{
				text[offset] = '-';
				return 1 + _setDigits(text, (ulong)-n, offset + 1, count - 1);
			}
			return _setDigits(text, (ulong)n, offset, count);
		}

		/// <summary>
		/// Writes the last count digits of n, from the last one back.
		/// </summary>
		unsafe int _setDigits(char* text, ulong n, int offset, int count)
		{
			for (int i = count - 1; i >= 0; --i, n /= 10)
			{
				text[offset + i] = (char)('0' + (int)(n % 10));
			}
			return count;
		}

		/// <summary>
		/// Sign, integer digits and '.', then one fraction digit per (rn * 10) % 1 step (at least one).
		/// </summary>
		unsafe int _set(char* text, float rn, int offset)
		{
			int i = offset + _setHead(text, rn < 0, (ulong)Math.Abs(rn), offset);
			do
			{
				text[i++] = (char)('0' + (int)(rn = Math.Abs(rn % 1.0f) * 10));
			}
			while (rn % 1.0f > 0.0f);
			return i - offset;
		}

		unsafe int _set(char* text, double rn, int offset)
		{
			int i = offset + _setHead(text, rn < 0, (ulong)Math.Abs(rn), offset);
			do
			{
				text[i++] = (char)('0' + (int)(rn = Math.Abs(rn % 1.0) * 10));
			}
			while (rn % 1.0 > 0.0);
			return i - offset;
		}

		unsafe int _set(char* text, decimal rn, int offset)
		{
			int i = offset + _setHead(text, rn < 0, (ulong)Math.Abs(rn), offset);
			do
			{
				text[i++] = (char)('0' + (int)(rn = Math.Abs(rn % 1.0m) * 10));
			}
			while (rn % 1.0m > 0.0m);
			return i - offset;
		}

		unsafe int _setHead(char* text, bool negative, ulong n, int offset)
		{
			int i = negative ? _set(text, '-', offset) : 0;
			i += _set(text, n, offset + i);
			return i + _set(text, '.', offset + i);
		}
	}
}
