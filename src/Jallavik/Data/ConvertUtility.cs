/*
 * Static helpers that turn bytes into lower-case hex or UTF-8 text and back, coerce boxed values
 * to int, and turn int, float, string or byte[] values into bytes for CryptUtility.
 */
using System;
using System.Text;

namespace Jallavik.Data
{
	public static class ConvertUtility
	{
		/// <summary>
		/// byte配列->16進数へ変換
		/// </summary>
		/// <param name="bytes">Bytes.</param>
		public static string ConvertHexToString( byte[] bytes )
		{
			StringBuilder sb = new StringBuilder( bytes.Length * 2 );
			
			foreach( byte bt in bytes )
			{
				// Convert.ToString(bt, 16) drops a leading zero, so one is added first: 0x0A gives
				// "0a", and 0xFF gives "ff".
				if ( bt < 0x10 ) sb.Append( '0' );
				sb.Append( Convert.ToString( bt, 16 ));
			}
			
			return sb.ToString();
		}

		public static int ConvertForceInt<T>( T data )
		{
			return Convert.ToInt32 ( data );
		}

		/// <summary>
		/// byte[]文字列変換メソッド
		/// </summary>
		/// <param name="bytes">バイト</param>
		/// <returns>文字列</returns>
		public static string ConvertByteToStringEncode( byte[] bytes )
		{
			if (bytes == null)
				return string.Empty;

			return Encoding.UTF8.GetString( bytes );
		}

		/// <summary>
		/// 16進数->配列へ変換
		/// </summary>
		/// <param name="str">String.</param>
		public static byte[] ConvertStringToHex( string str )
		{
			// Odd lengths drop the last character: "abc" yields one byte, 0xAB. Either letter case
			// parses.
			int len = str.Length / 2;
			
			byte[] bytes = new byte[ len ];
			
			int index = 0 ;
			for ( int i = 0 ; i < len ; i ++ )
			{
				bytes[i] = Convert.ToByte( str.Substring( index , 2 ) , 16 );
				index += 2 ;
			}
			
			return bytes ;
		}

		public static int ConvertCheckToUint( object param )
		{
			// Returned unchanged for any type but int or uint; a uint above int.MaxValue makes
			// Convert.ToInt32 throw OverflowException.
			int uintNum = 999999999;
			Type type = param.GetType();

			if (type == typeof(int) || type == typeof(uint))
				uintNum = Convert.ToInt32 (param);

			return uintNum;
		}

		// object型で入ってくる値コンバート
		public static byte[] ConvertByte( object data)
		{
			Type type = data.GetType();
			
			// int and float give four bytes in the machine's byte order, a byte[] comes back as
			// the same array, and any other type throws NotSupportedException.
			if( type.Equals( typeof(int) ) )
				return BitConverter.GetBytes( (int)data );
			
			if( type.Equals( typeof(float) ) )
				return BitConverter.GetBytes((float)data );
			
			if( type.Equals( typeof(string) ) )
				return Encoding.UTF8.GetBytes( data.ToString() );

			if (type.Equals(typeof(byte[])))
				return (byte[])data;

			throw new NotSupportedException ();
		}

		public static string ConvertBRtoLineBreak (string data)
		{
			return data.Replace ("<br>", "\n");
		}
	}
}
