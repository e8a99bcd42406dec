/*
 * Converts PlayerPrefs keys and values to their stored form. Keys are reversed byte-wise and
 * re-encoded. Values pass through CryptUtility with one fixed key, which DecryptValue also uses.
 */
namespace Jallavik.Data{
	using Jallavik.Utils;

	/// <summary>
	/// PlayerPrefs に保存するキーと値の変換Utility
	/// </summary>
	public static class ModelUtility
	{
		private const string ENCRYPT_KEY = "YOUR_ENCRYPT_KEY";

		/// <summary>
		/// Callers never keep the result; they recompute it from the plain key on each read and
		/// write.
		/// </summary>
		public static string EncryptKey(string key){
			byte[] keyBytes = ConvertUtility.ConvertByte (key);
			byte[] reversedBytes = CryptUtility.ReverseBytes (keyBytes);
			return ConvertUtility.ConvertByteToStringEncode (reversedBytes);
		}

		public static string EncryptValue(string value){
			byte[] valueBytes = ConvertUtility.ConvertByte (value);
			return CryptUtility.Encrypt (valueBytes, ENCRYPT_KEY);
		}

		public static string DecryptValue(string cryptedValue){
			byte[] decryptedBytes = CryptUtility.Decrypt (cryptedValue, ENCRYPT_KEY);
			return ConvertUtility.ConvertByteToStringEncode (decryptedBytes);
		}
	}
}
