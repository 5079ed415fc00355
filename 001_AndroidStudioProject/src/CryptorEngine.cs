using System;
using System.Text;
using System.Configuration;
using System.Security.Cryptography;
namespace CoreWlcClient
{
	/// <summary>
	/// TripleDES string encryption. The key comes from the "SecurityKey" app setting, with a
	/// built-in constant used when that setting cannot be read. A value round-trips only when
	/// Encrypt and Decrypt use the same key and the same useHashing flag.
	/// </summary>
	public class CryptorEngine		
	{
		/// <summary>
		/// Returns Base64 ciphertext, or "" on any failure, including null input. PKCS7 pads to
		/// whole 8-byte blocks: 5 input bytes give 8 bytes (12 Base64 chars), and 8 input bytes
		/// give 16 (24 chars).
		/// </summary>
		public string Encrypt(string toEncrypt, bool useHashing) 
		{
			try 
			{
				byte[] keyArray;
				byte[] toEncryptArray = System.Text.UTF8Encoding.UTF8.GetBytes(toEncrypt);
				
				System.Configuration.AppSettingsReader settingsReader =
					new AppSettingsReader();
				// Get the key from config file

				string key = "";
				try
				{
					key = (string)settingsReader.GetValue("SecurityKey",typeof(String));
				}
				catch
				{
					// Must stay identical to the fallback in Decrypt, or values encrypted with it
					// cannot be decrypted.
					key = "<security-key>";
				}
				//If hashing use get hashcode regards to your key
				if (useHashing)
				{
					// The MD5 digest is always 16 bytes, a valid TripleDES key length. Without
					// hashing, the UTF-8 key must be 16 or 24 bytes, or setting Key throws and ""
					// is returned.
					MD5CryptoServiceProvider hashmd5 = new MD5CryptoServiceProvider();
					keyArray = hashmd5.ComputeHash(UTF8Encoding.UTF8.GetBytes(key));
					//Always release the resources and flush data
					// of the Cryptographic service provide. Best Practice
					
					hashmd5.Clear();
				}
				else
					keyArray =  UTF8Encoding.UTF8.GetBytes(key);
				
				TripleDESCryptoServiceProvider tdes = new TripleDESCryptoServiceProvider();
				//set the secret key for the tripleDES algorithm
				tdes.Key = keyArray;
				//mode of operation. there are other 4 modes. 
				//We choose ECB(Electronic code Book)
				
				tdes.Mode = CipherMode.ECB;
				//padding mode(if any extra byte added)
				tdes.Padding = PaddingMode.PKCS7;
				
				ICryptoTransform cTransform = tdes.CreateEncryptor();
				//transform the specified region of bytes array to resultArray
				byte[] resultArray  =
					cTransform.TransformFinalBlock(toEncryptArray, 0,
					toEncryptArray.Length);
				//Release resources held by TripleDes Encryptor
				tdes.Clear();
				//Return the encrypted data into unreadable string format
				return Convert.ToBase64String(resultArray, 0, resultArray.Length);
			} 
			catch (Exception e) 
			{
				return "";
			}
		}

		/// <summary>
		/// Decrypt the given string.
		/// </summary>
		/// Decrypt the supplied string  and returns the 
		/// decrypted string.
		/// <param name="cipherString">The encrypted string 
		/// need to be decrypted</param>
		/// <param name="useHashing">Use Hasing algorithm for Encrypt
		/// the key</param>
		/// <returns></returns>
		public string Decrypt(string cipherString, bool useHashing) 
		{
			// Returns "" on bad Base64, a wrong key or flag (padding check fails), or null input.
			try 
			{
				byte[] keyArray;
				//get the byte code of the string
				byte[] toEncryptArray = Convert.FromBase64String(cipherString);
				
				System.Configuration.AppSettingsReader settingsReader =
					new AppSettingsReader();
				//Get your key from config file to open the lock!

				string key = "";


				try
				{
					key = (string)settingsReader.GetValue("SecurityKey",typeof(String));
				}
				catch
				{
					key = "<security-key>";
				}

				

				if (useHashing)
				{
					//if hashing was used get the hash code with regards to your key
					MD5CryptoServiceProvider hashmd5 = new 
						MD5CryptoServiceProvider();
					keyArray = hashmd5.ComputeHash(UTF8Encoding.UTF8.GetBytes(key));
					//release any resource held by the MD5CryptoServiceProvider
					
					hashmd5.Clear();
				}	
				else 
				{
					//if hashing was not implemented get the byte code of the key
					keyArray = UTF8Encoding.UTF8.GetBytes(key);
				}
				TripleDESCryptoServiceProvider tdes = new 
					TripleDESCryptoServiceProvider();
				//set the secret key for the tripleDES algorithm
				tdes.Key = keyArray;
				//mode of operation. there are other 4 modes.
				//We choose ECB(Electronic code Book)
				tdes.Mode = CipherMode.ECB;
				//padding mode(if any extra byte added)
				tdes.Padding = PaddingMode.PKCS7;
				
				ICryptoTransform cTransform = tdes.CreateDecryptor();
				byte[] resultArray = cTransform.TransformFinalBlock(
					toEncryptArray, 0, toEncryptArray.Length);
				//Release resources held by TripleDes Encryptor                
				tdes.Clear();
				//return the Clear decrypted TEXT
				return UTF8Encoding.UTF8.GetString(resultArray);
			}
			catch
			{
				return "";
			}
		}

	}
}
