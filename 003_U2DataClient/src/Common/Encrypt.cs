/*
 * Turns a string into a fixed-length Base64 token. It encodes the text as UTF-8 and encrypts it
 * with DES in CBC mode, using the first eight characters of SecureKey as the key and of
 * SecureIVKey as the IV. It then hashes the ciphertext and Base64-encodes the digest. The hash
 * object comes from SHA1.Create, or, if that returns null, from the first creatable HashAlgorithm
 * subclass found in two framework assemblies.
 */
using System;
using System.IO;
using System.Security.Cryptography;

namespace U2.Data.Client.Common
{
	internal sealed class Encrypt
    {
		public static string EncryptString(string original)
		{
			return EncryptStringInternal(original);
		}

		private static string EncryptStringInternal(string original)
		{
			String SecureEncryptedValue = String.Empty;
			try
			{
				byte[] originalBytes = System.Text.Encoding.UTF8.GetBytes(original);
				string key = SecureKey.GetSecureKey();
				// DES needs exactly 8 key bytes. Substring throws if the key is shorter than 8
				// characters, and non-ASCII characters would encode to more than 8 bytes, which
				// the Key setter rejects.
				byte[] keyBytes = System.Text.Encoding.UTF8.GetBytes(key.Substring(0, 8));
				string IVKey = SecureIVKey.GetSecureIVKey();
				byte[] IVBytes = System.Text.Encoding.UTF8.GetBytes(IVKey.Substring(0, 8));

				using (DESCryptoServiceProvider tdesProvider = new DESCryptoServiceProvider())
				{
					tdesProvider.Key = keyBytes;
					tdesProvider.IV = IVBytes;
					tdesProvider.Mode = CipherMode.CBC;

					int KeySize = tdesProvider.KeySize;

					ICryptoTransform encryptor = tdesProvider.CreateEncryptor(keyBytes, IVBytes);
					MemoryStream ms = new MemoryStream();
					CryptoStream encStream = new CryptoStream(ms, encryptor, CryptoStreamMode.Write);

					encStream.Write(originalBytes, 0, originalBytes.Length);
					encStream.Flush();
					// This writes the padded last block. For example, a 5-byte input yields 8
					// bytes of ciphertext under the default PKCS7 padding.
					encStream.FlushFinalBlock();
					encStream.Close();

					byte[] encryptedByteBuf = ms.ToArray();
					String encryptedValue = Convert.ToBase64String(ms.ToArray());
					ms.Close();
					// The result is the digest of the ciphertext, so it is a one-way token. A
					// 20-byte SHA-1 digest gives 28 Base64 characters.
					SecureEncryptedValue = Convert.ToBase64String(ComputeHash(encryptedByteBuf));
				}
			}
			catch (Exception)
			{
				throw;
			}

			return SecureEncryptedValue;
		}

		private static byte[] ComputeHash(byte[] bytesBuf)
		{
			System.Reflection.Assembly[] asms = new System.Reflection.Assembly[2];
			System.Reflection.Assembly myasm1, myasm2;
			myasm1 =
				System.Reflection.Assembly.Load("System.Core, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089");
			myasm2 =
				System.Reflection.Assembly.Load("mscorlib, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089");
			asms[0] = myasm1;
			asms[1] = myasm2;

			Type algType = typeof(System.Security.Cryptography.HashAlgorithm);
			System.Security.Cryptography.HashAlgorithm sha1 = SHA1.Create();
			// see all the assemblies loaded to match the algorithm
			for (int i = 0; i < asms.Length; i++)
			{
				foreach (Type type in asms[i].GetTypes())
				{
					// This runs only when SHA1.Create returned null. The first subclass that
					// constructs wins, and later types are skipped because sha1 is then set.
					if (sha1 == null && type.IsSubclassOf(algType))
					{
						try
						{
							sha1 = (System.Security.Cryptography.HashAlgorithm)Activator.CreateInstance(type);
						}
						catch (Exception)
						{
							// Do nothing and continue
							continue;
						}
						break;
					}
				}
			}

			if (sha1 == null)
			{
				throw new Exception("Class Encrypt:: Can't find a valid algorithm for encrypt.");
			}
				
			return sha1.ComputeHash(bytesBuf);
		}
	}
}
