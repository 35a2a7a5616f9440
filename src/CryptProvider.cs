using Evterex.Security.Cryptography;
using Ionic.Zlib;

/// <summary>
/// The web API's cipher: the game's StringEncrypter (AES, CBC, PKCS7, Base64 text) with the key
/// hashed by SHA-256 and the IV text by MD5. DecryptInflation also inflates a zlib-compressed
/// plaintext.
/// </summary>
public class CryptProvider : StringEncrypter
{
	public CryptProvider()
	{
		KeyHashAlgorithm = StringEncrypterKeyHashAlgorithm.SHA2_256;
	}

	public void SetKey(string key)
	{
		Key = key;
	}

	public void SetIV(string iv)
	{
		IV = iv;
	}

	public string DecryptInflation(string value)
	{
		return ZlibStream.UncompressString(DecryptBytes(value));
	}
}
