using System;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// AES encryption with a key derived from a password. The output is Base64 of salt + IV + cipher
/// text, so the same text and password give a different result each time.
/// </summary>
public class StringCipher
{
	const int SALT_SIZE = 16;
	const int KEY_SIZE = 32;
	const int ITERATIONS = 10000;

	public static string Encrypt (string plainText, string passPhrase)
	{
		byte[] salt = RandomNumberGenerator.GetBytes (SALT_SIZE);
		byte[] key = Rfc2898DeriveBytes.Pbkdf2 (passPhrase, salt, ITERATIONS, HashAlgorithmName.SHA256, KEY_SIZE);

		using (Aes aes = Aes.Create ()) {
			aes.Key = key;
			aes.GenerateIV ();
			byte[] cipher = aes.EncryptCbc (Encoding.UTF8.GetBytes (plainText), aes.IV, PaddingMode.PKCS7);

			byte[] result = new byte[salt.Length + aes.IV.Length + cipher.Length];
			Buffer.BlockCopy (salt, 0, result, 0, salt.Length);
			Buffer.BlockCopy (aes.IV, 0, result, salt.Length, aes.IV.Length);
			Buffer.BlockCopy (cipher, 0, result, salt.Length + aes.IV.Length, cipher.Length);
			return Convert.ToBase64String (result);
		}
	}
}
