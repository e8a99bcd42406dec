/*
 * Encrypts and decrypts byte data with AES-128 in CBC mode with PKCS7 padding, and hashes data
 * with SHA-1 or MD5 into lower-case hex. Encrypt puts a fresh random 16-byte IV in front of the
 * ciphertext and Base64-encodes the result; both Decrypt overloads split off those first 16 bytes
 * as the IV before decrypt runs. The AES key is the UTF-8 bytes of the key string in reverse
 * order, built the same way by encrypt and decrypt, so a payload only decrypts with the same key
 * string.
 */
using System;
using System.IO;
using System.Text;
using System.Security.Cryptography;

namespace Jallavik.Data
{
	/// <summary>
	/// Crypt Utility
	/// </summary>
	/// <description>
	/// データの暗号化:AES
	/// SHA-1計算
	/// </description>
	public static class CryptUtility
	{
		private const string CRYPT_KEY = "YOUR_16CHAR_KEY_"; // 16文字(固定)

		/*************************************/
		/* 暗号化処理					     */
		/*************************************/
		public static string Encrypt( byte[] data , string cryptKey = CRYPT_KEY )
		{
			if ( data == null )
				return string.Empty;

			// 初期化ベクトルを生成する
			byte[] iv;
			// This RijndaelManaged exists only to make the IV. With its default 128-bit block the
			// IV is 16 bytes, which the copies below rely on.
			using ( RijndaelManaged aes = new RijndaelManaged() )
			{
				aes.GenerateIV();
				iv = aes.IV;
			}

			// 暗号化
			byte[] encryptData = encrypt( data , cryptKey, iv );

			// 初期化ベクトル + 暗号データ を合体
			byte[] dataArr = new byte[ iv.Length + encryptData.Length ];
			// The layout is IV then ciphertext: 5 data bytes pad to one 16-byte block, giving 32
			// bytes and a 44-character Base64 string.
			Buffer.BlockCopy ( iv , 0 , dataArr , 0 , 16 );
			Buffer.BlockCopy ( encryptData , 0 , dataArr , 16 , encryptData.Length );

			// base64 エンコードしたものを返す
			return Convert.ToBase64String ( dataArr );
		}

		/// <summary>
		/// Encrypt calls this with a byte[], for which ConvertByte returns the same array; int,
		/// float and string are also accepted, and other types throw NotSupportedException. When no
		/// IV is given it makes one but does not return it.
		/// </summary>
		private static byte[] encrypt<T>( T data , string key , byte[] iv = null )
		{
			byte[] initializationVector = iv;
			byte[] byteData = ConvertUtility.ConvertByte( data );	// 暗号化したい文字列をバイトに変換
			byte[] encrypted;
			byte[] keyBytes = ReverseBytes ( Encoding.UTF8.GetBytes ( key ) );	// キーをバイトに変換

			using ( RijndaelManaged aes = new RijndaelManaged() )
			{
				// ベクトルを指定していない場合は生成
				if ( initializationVector == null )
				{
					aes.GenerateIV();
					initializationVector = aes.IV;
				}
				
				// BlockSize and KeySize are set before IV and Key because changing those sizes
				// clears any IV or key already set.
				aes.BlockSize = 128 ;
				aes.KeySize = 128 ;
				aes.Key = keyBytes ;
				aes.Mode = CipherMode.CBC;
				aes.Padding = PaddingMode.PKCS7;
				aes.IV = initializationVector;
				using ( ICryptoTransform encryptor = aes.CreateEncryptor() )
				{
					// 暗号化
					encrypted = encryptor.TransformFinalBlock( byteData, 0, byteData.Length );
				}
			}
			return encrypted;
		}

		/*************************************/
		/* 複合化処理					     */
		/*************************************/
		public static byte[] Decrypt( string data , string cryptKey = CRYPT_KEY )
		{
			// 復号対象文字列Base64デコードする
			if ( data == null )
				return new byte[]{};

			// Throws FormatException on input that is not valid Base64.
			var fromBase64 = Convert.FromBase64String ( data );

			// 初期化ベクトルを分離する
			byte[] iv = new byte[16];
			byte[] encryptData = ConvertUtility.ConvertByte ( fromBase64 );
			
			// Sixteen bytes or fewer leave no ciphertext after the IV, so an empty array is
			// returned instead of calling decrypt.
			if ( encryptData.Length <= 16 )
				return new byte[]{};
			
			byte[] decryptData = new byte[ encryptData.Length - 16 ];
			
			Buffer.BlockCopy ( encryptData , 0 , iv , 0 , 16 );
			Buffer.BlockCopy ( encryptData , 16 , decryptData , 0 , encryptData.Length - 16 );
			
			// 複合化
			return decrypt( decryptData , cryptKey , iv );
		}

		public static byte[] Decrypt( byte[] data , string cryptKey = CRYPT_KEY )
		{
			if ( data == null )
				return new byte[]{};

			// 初期化ベクトルを分離する
			byte[] iv = new byte[16];
			byte[] encryptData = data;
			
			if ( encryptData.Length <= 16 )
				return new byte[]{};
			
			byte[] decryptData = new byte[ encryptData.Length - 16 ];
			
			Buffer.BlockCopy ( encryptData , 0 , iv , 0 , 16 );
			Buffer.BlockCopy ( encryptData , 16 , decryptData , 0 , encryptData.Length - 16 );
			
			// 複合化
			return decrypt( decryptData , cryptKey , iv );
		}

		private static byte[] decrypt( byte[] data , string key , byte[] iv )
		{
			byte[] keyBytes = ReverseBytes ( Encoding.UTF8.GetBytes ( key ) );	// キーをバイトに変換

			byte[] decrypted;
			using ( RijndaelManaged aes = new RijndaelManaged() )
			{
				aes.BlockSize = 128 ;
				aes.KeySize = 128 ;
				aes.IV = iv;
				aes.Key = keyBytes ;
				aes.Mode = CipherMode.CBC;
				aes.Padding = PaddingMode.PKCS7;
				using ( ICryptoTransform decryptor = aes.CreateDecryptor() )
				{
					// 複合化
					decrypted = decryptor.TransformFinalBlock ( data, 0, data.Length );
				}
			}
			
			return decrypted;
		}

		/*************************************/
		/* SHA-1計算					     */
		/*************************************/
		public static string GetSha1Hash( string data )
		{
			using( var sha1 = SHA1.Create() )
			{
				// 文字列->Byte配列
				byte[] bytes = Encoding.UTF8.GetBytes( data );
			
				// 計算
				byte[] hash = sha1.ComputeHash( bytes );
			
				// byte配列->16文字列へ変換
				return ConvertUtility.ConvertHexToString( hash ); 
			}
		}

		/*************************************/
		/* 配列逆転						     */
		/*************************************/
		public static byte[] ReverseBytes( byte[] data )
		{
			// Copies before reversing, so the caller's array is left unchanged.
			byte[] reverse = new byte[ data.Length ];

			data.CopyTo ( reverse, 0 );
			Array.Reverse( reverse );
			
			return reverse;
		}
		
		/*************************************/
		/* MD5 			  計算				 */
		/*************************************/
		public static string GetMD5( byte[] data )
		{
			// MD5CryptoServiceProviderオブジェクトを作成
			var md5 = new MD5CryptoServiceProvider();
			byte[] hashData = md5.ComputeHash( data );
			md5.Clear ();
			
			// BitConverter gives upper-case pairs joined by dashes; lowering them and removing the
			// dashes leaves 32 hex characters.
			return BitConverter.ToString ( hashData ).ToLower().Replace("-" , string.Empty );
		}
	}
}
