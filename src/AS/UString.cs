/*
 * Builds text in a preallocated string buffer: characters and strings are written in place at
 * Length, and formatted values are written by type-specific routines instead of through string
 * concatenation. Each public Append, AppendFormat and + overload writes through Set and returns
 * the same instance, so calls can be chained. _setObject and _cntObject switch on the same runtime
 * types and convert them to the same widened forms, so a value's counted width matches the
 * overload that writes it. UStringStreamExtensions encodes the written prefix into a stream
 * through one shared byte buffer.
 */
using System;
using System.Text;
using UnityEngine.SocialPlatforms;
using System.IO;

namespace AS
{
	/// <summary>
	/// 文字列ではめんどくさいようゆGCが発生する事に対する対策として、この構造体を導入
	/// AppendFormatを使ったフォーマットが一番オーバーヘッドが少ないはず？
	/// ex) UString str = new UString(0) ; str.AppendFormat("formated string =>, {0}   {1}", "hoge", 11); 
	/// </summary>
	public partial class UString
	{
		/// <summary>
		/// 初期化
		/// </summary>
		/// <param name="src">Source.</param>
		/// <param name="capacity">Capacity.</param>
		public UString(string src, int capacity):this(capacity)
		{
			// Copies the whole source into the buffer starting at position 0, after the capacity
			// constructor has allocated it.
			Set(src, 0, 0, src.Length);
		}

		/// <summary>
		/// 初期化
		/// </summary>
		/// <param name="capacity">Capacity.</param>
		public UString(int capacity)
		{
			this.Capacity = capacity;
			// The buffer is a string of capacity NUL characters. Length is not set here, so it
			// stays 0 until something is written.
			this.UnsafeText = new string (new char[capacity]);
		}

		/// <summary>
		/// 文字一つ追加
		/// </summary>
		/// <param name="c">The character.</param>
		public UString Append(char c)
		{
			Set(c, this.Length);

			return this;
		}

		/// <summary>
		/// 文字列を追加
		/// </summary>
		/// <param name="c">The character.</param>
		public UString Append(string c)
		{
			Set(c, 0 , this.Length, c.Length);

			return this;
		}

		/// <summary>
		/// UString型の文字列を受け取り、追加
		/// </summary>
		/// <param name="c">The character.</param>
		public UString Append(UString c)
		{
			// Only the source's first c.Length characters are copied, not its whole capacity-sized
			// buffer.
			Set(c.UnsafeText , 0 , this.Length, c.Length);

			return this;
		}

		/// <summary>
		/// 改行を追加
		/// </summary>
		/// <returns>The line.</returns>
		public UString AppendLine()
		{
			// Appends Environment.NewLine, which is "\n" or "\r\n" depending on the platform.
			Append(newLine);

			return this;
		}

		/// <summary>
		/// フォーマットを使った文字列連結のもっとも速いやー方法
		/// </summary>
		/// <returns>The format.</returns>
		/// <param name="fmtText">Format text.</param>
		public UString AppendFormat(string fmtText)
		{
			return Append(fmtText);
		}

		public UString AppendFormat(string fmtText, object a0)
		{
			// Arguments are packed into a StructArray value passed by ref instead of an object[];
			// every overload up to ten arguments follows this pattern.
			var args = new StructArray<object>(1, a0);
			return AppendFormat(fmtText, ref args);
		}

		public UString AppendFormat(string fmtText, object a0, object a1)
		{
			var args = new StructArray<object>(2, a0, a1);
			return AppendFormat(fmtText, ref args);
		}

		public UString AppendFormat(string fmtText, object a0, object a1, object a2)
		{
			var args = new StructArray<object>(3, a0, a1, a2);
			return AppendFormat(fmtText, ref args);
		}

		public UString AppendFormat (string fmtText, object a0, object a1, object a2, object a3)
		{
			var args = new StructArray<object> (4, a0, a1, a2, a3);
			return AppendFormat (fmtText, ref args);
		}

		public UString AppendFormat (string fmtText, object a0, object a1, object a2, object a3, object a4)
		{
			var args = new StructArray<object> (5, a0, a1, a2, a3, a4);
			return AppendFormat (fmtText, ref args);
		}

		public UString AppendFormat (string fmtText, object a0, object a1, object a2, object a3, object a4, object a5)
		{
			var args = new StructArray<object> (6, a0, a1, a2, a3, a4, a5);
			return AppendFormat (fmtText, ref args);
		}

		public UString AppendFormat (string fmtText, object a0, object a1, object a2, object a3, object a4, object a5, object a6)
		{
			var args = new StructArray<object> (7, a0, a1, a2, a3, a4, a5, a6);
			return AppendFormat (fmtText, ref args);
		}

		public UString AppendFormat (string fmtText, object a0, object a1, object a2, object a3, object a4, object a5, object a6, object a7)
		{
			var args = new StructArray<object> (8, a0, a1, a2, a3, a4, a5, a6, a7);
			return AppendFormat (fmtText, ref args);
		}

		public UString AppendFormat (string fmtText, object a0, object a1, object a2, object a3, object a4, object a5, object a6, object a7, object a8)
		{
			var args = new StructArray<object> (9, a0, a1, a2, a3, a4, a5, a6, a7, a8);
			return AppendFormat (fmtText, ref args);
		}

		public UString AppendFormat (string fmtText, object a0, object a1, object a2, object a3, object a4, object a5, object a6, object a7, object a8, object a9)
		{
			var args = new StructArray<object> (10, a0, a1, a2, a3, a4, a5, a6, a7, a8, a9);
			return AppendFormat (fmtText, ref args);
		}

		unsafe int _set(char* text , char[] src , int offset)
		{
			return _set (text, src, offset, src.Length);
		}

		unsafe int _set(char* text , string srcTxt , int offset)
		{
			return _set(text, srcTxt, offset, srcTxt.Length);
		}

		unsafe int _set(char* text , bool b , int offset)
		{
			var str = b ? "True" : "False";
			return _set(text, str, offset, str.Length);
		}

		/// <summary>
		/// A null argument is written as the four characters "null", matching the count of 4
		/// returned by _cntObject.
		/// </summary>
		unsafe int _setObject(char* text , object o, int offset)
		{
			if (o == null)
			{
				return _set(text, "null", offset, 4);
			}

			var ot = o.GetType();
			if (ot == T_STRING)
			{
				return _set(text, (o as string), offset);
			}
			else if (ot == T_CHAR)
			{
				return _set (text, (char)o, offset );
			}
			else if (ot == T_CHARARRAY)
			{
				return _set (text, (char[])o , offset );
			}
			else if (ot == T_INT)
			{
				return _set (text, (int)o , offset);
			}
			else if (ot == T_FLOAT)
			{
				return _set (text, (float)o , offset);
			}
			else if (ot == T_BOOL)
			{
				return _set (text, (bool)o , offset);
			}
			else if(ot == T_BYTE)
			{
				// Bytes are widened to short, and ushort and uint are widened below to int and
				// long, so they are written as signed values that hold their whole range.
				return _set (text, (short)(byte)o , offset);
			}
			else if(ot == T_SHORT)
			{
				return _set (text, (short)o , offset);
			}
			else if(ot == T_LONG)
			{
				return _set (text, (long)o , offset);
			}
			else if(ot == T_DOUBLE)
			{
				return _set (text, (double)o , offset);
			}
			else if(ot == T_DECIMAL)
			{
				return _set (text, (decimal)o , offset);
			}
			else if(ot == T_USHORT)
			{
				return _set (text, (int)(ushort)o , offset);
			}
			else if(ot == T_UINT)
			{
				return _set (text, (long)(uint)o , offset);
			}
			else if(ot == T_ULONG)
			{
				return _set (text, (ulong)o , offset);
			}
			else if(ot == T_SBYTE)
			{
				return _set (text, (sbyte)o , offset);
			}

			// Any type not matched above is written as the text of its ToString().
			return _set (text, o.ToString() , offset);
		}

		int _cnt (byte n)
		{
			int i = 0 ;

			// The do-while always counts at least one digit, so 0 has width 1.
			do{
				i += 1 ;
			}
			while ((n = (byte)(n / 10)) > 0);

			return i;
		}

		int _cnt (ushort n)
		{
			int i = 0 ;

			do{
				i += 1 ;
			}
			while ((n = (ushort)(n / 10)) > 0) ;

			return i;
		}

		int _cnt (uint n)
		{
			int i = 0 ;

			do{
				i += 1 ;
			}
			while ((n = n / 10u) > 0) ;

			return i;
		}

		int _cnt (ulong n)
		{
			int i = 0 ;

			do{
				i += 1 ;
			}
			while ((n = n / 10ul) > 0) ;

			return i;
		}

		int _cnt(sbyte n)
		{
			int i = 0 ;

			// A negative value gets one extra character for the minus sign and is then counted as
			// its absolute value.
			if (n < 0)
			{
				i += 1;
				n *= -1;
			}

			do{
				i += 1 ;
			}
			while ((n = (sbyte)(n / 10)) > 0) ;

			return i;
		}

		int _cnt(short n)
		{
			int i = 0 ;

			if (n < 0)
			{
				i += 1;
				n *= -1;
			}

			do{
				i += 1 ;
			}
			while ((n = (short)(n / 10)) > 0) ;

			return i;
		}
		
		/// <summary>
		/// Example: -123 counts 1 for the sign, then 123 → 12 → 1 → 0 gives 3 digits, so the width
		/// is 4.
		/// </summary>
		int _cnt(int n)
		{
			int i = 0 ;

			if (n < 0)
			{
				i += 1;
				n *= -1;
			}

			do{
				i += 1 ;
			}
			while ((n = n / 10) > 0) ;

			return i;
		}

		int _cnt(long n)
		{
			int i = 0 ;

			if (n < 0)
			{
				i += 1;
				n *= -1;
			}

			do{
				i += 1 ;
			}
			while ((n = n / 10) > 0) ;

			return i;
		}

		int _cnt(float rn )
		{
			int i = 0 ;

			if (rn < 0)
			{
				i += 1;
				rn *= -1;
			}

			// The integer part is counted as an unsigned integer after the sign is removed.
			ulong n = (ulong)rn ;

			do{
				i += 1 ;
			}
			while ((n = n / 10ul) > 0ul) ;

			// From here on only the fractional part is counted: one character for the decimal
			// point, then one digit per multiply-by-10 step until nothing is left. Example: 3.25
			// gives 1 + 1 + 2 = 4 ("3.25"), and 2.0 gives 3 ("2.0") because the do-while always
			// counts one fractional digit.
			rn = rn % 1.0f ;

			i += 1 ;
			do{
				i += 1 ;
				rn = (rn * 10) % 1.0f ;
			}while(rn > 0.0f);

			return i;
		}

		int _cnt(double rn )
		{
			int i = 0 ;

			if (rn < 0)
			{
				i += 1;
				rn *= -1;
			}

			ulong n = (ulong)rn ;

			do{
				i += 1 ;
			}
			while ((n = n / 10ul) > 0ul) ;

			rn = rn % 1.0 ;

			i += 1 ;
			do{
				i += 1 ;
				rn = (rn * 10) % 1.0 ;
			}while(rn > 0.0);

			return i;
		}

		int _cnt(decimal rn )
		{
			int i = 0 ;

			if (rn < 0)
			{
				i += 1;
				rn *= -1;
			}

			ulong n = (ulong)rn ;

			do{
				i += 1 ;
			}
			while ((n = n / 10ul) > 0ul) ;

			rn = rn % 1.0m ;

			i += 1 ;
			do{
				i += 1 ;
				rn = (rn * 10) % 1.0m ;
			}while(rn > 0.0m);

			return i;
		}

		int _cnt(char src)
		{
			return 1;
		}
		
		int _cnt(char[] src)
		{
			return src.Length;
		}
		
		int _cnt(string srcTxt)
		{
			return srcTxt.Length;
		}

		int _cnt(bool b)
		{
			// Matches the lengths of "True" and "False" written by _set(bool).
			return b ? 4 : 5;
		}

		int _cntObject(object o)
		{
			if (o == null)
			{
				return 4;
			}

			var ot = o.GetType();
			if (ot == T_STRING)
			{
				return _cnt(o as string);
			}
			else if (ot == T_CHAR)
			{
				return _cnt((char)o);
			}
			else if (ot == T_CHARARRAY)
			{
				return _cnt((char[])o);
			}
			else if(ot == T_INT)
			{
				return _cnt((int)o);
			}
			else if(ot == T_FLOAT)
			{
				return _cnt((float)o);
			}
			else if(ot == T_BOOL)
			{
				return _cnt((bool)o);
			}
			else if(ot == T_BYTE)
			{
				return _cnt((short)(byte)o);
			}
			else if(ot == T_SHORT)
			{
				return _cnt((short)o);
			}
			else if(ot == T_LONG)
			{
				return _cnt((long)o);
			}
			else if(ot == T_DOUBLE)
			{
				return _cnt((double)o);
			}
			else if(ot == T_DECIMAL)
			{
				return _cnt((decimal)o);
			}
			else if(ot == T_USHORT)
			{
				return _cnt ((int)(ushort)o);
			}
			else if(ot == T_UINT)
			{
				return _cnt ((long)(uint)o);
			}
			else if(ot == T_ULONG)
			{
				return _cnt ((ulong)o);
			}
			else if(ot == T_SBYTE)
			{
				return _cnt ((sbyte)o);
			}

			// The fallback allocates the ToString() result just to measure it, mirroring the
			// fallback in _setObject.
			return o.ToString().Length;
		}

		public static string newLine = System.Environment.NewLine;
		
		public int Length
		{
			get;private set;
		}
		
		public int Capacity
		{
			get;private set;
		}

		public string UnsafeText
		{
			get;private set;
		}

		public static UString operator + (UString lhs , string rhs)
		{
			lhs.Set(rhs, 0 , lhs.Length, rhs.Length);
			return lhs ;
		}
		
		public static UString operator + (UString lhs , char[] rhs)
		{
			lhs.Set(rhs , 0 , lhs.Length, rhs.Length);
			return lhs ;
		}
		
		public static UString operator + (UString lhs , char rhs)
		{
			lhs.Set(rhs , lhs.Length);
			return lhs ;
		}

		public char this[int index]
		{
			get{
				// Reads from the full buffer, so any index below Capacity is accepted, even one
				// past Length.
				return this.UnsafeText[index];
			}
			set{
				this.Set(value, index);
			}
		}
		
		/// <summary>
		/// Converting to string returns the whole capacity-sized buffer, including unwritten
		/// trailing NUL characters; ToString returns only the first Length characters.
		/// </summary>
		public static implicit operator string (UString exists)
		{
			return exists.UnsafeText ;
		}
		
		public override string ToString()
		{
			return this.UnsafeText.Substring(0, this.Length);
		}
		
		static System.Type T_BOOL = typeof(bool);
		static System.Type T_STRING = typeof(string);
		static System.Type T_CHAR = typeof(char);
		static System.Type T_CHARARRAY = typeof(char[]);
		static System.Type T_BYTE = typeof(byte);
		static System.Type T_SHORT = typeof(short);
		static System.Type T_INT = typeof(int);
		static System.Type T_LONG = typeof(long);
		static System.Type T_FLOAT = typeof(float);
		static System.Type T_DOUBLE = typeof(double);
		static System.Type T_DECIMAL = typeof(decimal);
		static System.Type T_USHORT = typeof(ushort);
		static System.Type T_UINT = typeof (uint);
		static System.Type T_ULONG = typeof (ulong);
		static System.Type T_SBYTE = typeof (sbyte);
	}

	/// <summary>
	/// Stream書き込みの拡張メソッド
	/// </summary>
	public static class UStringStreamExtensions
	{
		/// <summary>
		/// One 1024-byte buffer is shared by every Write call, which is why Write locks on it.
		/// </summary>
		static byte[] sharedBuffer = new byte[1024];

		/// <summary>
		/// UString型から直接書きこめるように拡張メソッド化
		/// </summary>
		/// <param name="stream">Stream.</param>
		/// <param name="text">Text.</param>
		/// <param name="offset">Offset.</param>
		/// <param name="length">Length.</param>
		/// <param name="enc">Enc.</param>
		public static void Write (this Stream stream , AS.UString text, int offset = 0 , int length = -1 , Encoding enc = null)
		{
			// A length of -1 means "up to the current Length". The loop stops when offset reaches
			// length, so length acts as an end position in the buffer.
			if (length == -1)
			{
				length = text.Length ;
			}

			enc = enc ?? Encoding.UTF8;

			lock (sharedBuffer) {
				// Chunk size in characters is set so the encoded bytes of a chunk always fit the
				// buffer. For UTF-8, GetMaxByteCount(1024) is 3075, and 3075 / 1024 is 3, so each
				// chunk holds 1024 / 3 = 341 characters.
				var maxLen = sharedBuffer.Length / (enc.GetMaxByteCount (sharedBuffer.Length) / sharedBuffer.Length);

				while (offset < length) {
					var len = Math.Min (maxLen, length - offset);
					// offset is moved to the chunk's end before encoding, so offset - len is the
					// chunk's start. GetBytes then returns the real byte count, which is used for
					// the write.
					offset += len;
					len = enc.GetBytes (text.UnsafeText, offset - len, len, sharedBuffer, 0);
					stream.Write (sharedBuffer, 0, len);
				}
			}
		}
	}
}
