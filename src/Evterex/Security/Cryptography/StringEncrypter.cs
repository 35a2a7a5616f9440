/*
 * Encrypts and decrypts strings and byte arrays with RijndaelManaged in CBC mode, with PKCS7
 * padding and a 128-bit block, exchanging Base64 text. The key string is hashed into the cipher
 * key by MD5 (128-bit) or SHA-256 (256-bit), and a given IV string is hashed by MD5 into 16 bytes.
 * The setters of Key, IV and KeyHashAlgorithm only raise _isTouched. Prepare runs at the start of
 * each Encrypt and DecryptBytes and rebuilds key and IV only when that flag is set.
 */
using System;
using System.Text;
using System.Security.Cryptography;

namespace Evterex.Security.Cryptography
{
	public class StringEncrypter
	{
		#region Constructors
		private const StringEncrypterKeyHashAlgorithm DefaultKeyHashAlgorithm = StringEncrypterKeyHashAlgorithm.MD5;

		public StringEncrypter(StringEncrypterKeyHashAlgorithm keyHashAlgorithm, string key, string iv = null)
		{
			this.KeyHashAlgorithm = keyHashAlgorithm;
			this.Key = key;
			this.IV = iv;
		}

		public StringEncrypter(string key, string iv = null)
			: this(DefaultKeyHashAlgorithm, key, iv) { }

		/// <summary>
		/// Leaves Key null, so every Encrypt or Decrypt throws InvalidOperationException until Key
		/// is set.
		/// </summary>
		public StringEncrypter()
		{
		}
		#endregion Constructors

		#region Private fields
		private UTF8Encoding _utf8Encoding;
		private RijndaelManaged _rijndael;
		private MD5 _md5;
		private SHA256 _sha256;
		private StringEncrypterKeyHashAlgorithm _keyHashAlgorithm;
		private string _key;
		private string _iv;
		/// <summary>
		/// Starts true so the first Prepare always derives key and IV.
		/// </summary>
		private bool _isTouched = true;
		#endregion // Private fields

		#region Private properties
		private UTF8Encoding UTF8Encoding
		{
			get { return _utf8Encoding ?? (_utf8Encoding = new UTF8Encoding()); }
		}

		private RijndaelManaged Rijndael
		{
			get
			{
				if (_rijndael == null)
				{
					_rijndael = new RijndaelManaged();

					_rijndael.Mode = CipherMode.CBC;
					_rijndael.Padding = PaddingMode.PKCS7;
					_rijndael.BlockSize = 128;
				}

				return _rijndael;
			}
		}

		private MD5 MD5
		{
			get { return _md5 ?? (_md5 = MD5.Create()); }
		}

		private SHA256 SHA256
		{
			get { return _sha256 ?? (_sha256 = SHA256.Create()); }
		}
		#endregion // Private properties

		#region Private methods
		private void Prepare()
		{
			if (!this._isTouched)
			{
				return;
			}

			if (this.Key == null || this.Key == string.Empty)
			{
				throw new InvalidOperationException("The Key can not be null or an empty string.");
			}

			switch (this.KeyHashAlgorithm)
			{
				case StringEncrypterKeyHashAlgorithm.MD5:
					// KeySize is set before Key because changing KeySize on a SymmetricAlgorithm
					// discards the current key.
					this.Rijndael.KeySize = this.MD5.HashSize;
					this.Rijndael.Key = this.MD5.ComputeHash(this.UTF8Encoding.GetBytes(this.Key));
					break;

				case StringEncrypterKeyHashAlgorithm.SHA2_256:
					this.Rijndael.KeySize = this.SHA256.HashSize;
					this.Rijndael.Key = this.SHA256.ComputeHash(this.UTF8Encoding.GetBytes(this.Key));
					break;

				default:
					throw new InvalidOperationException(string.Format("The KeyHashAlgorithm {0} is unknown.", this.KeyHashAlgorithm));
			}

			if (this.IV == null)
			{
				// Without an IV string the IV is a new array of BlockSize / 8 = 16 bytes.
				this.Rijndael.IV = new byte[this.Rijndael.BlockSize / 8];
			}
			else
			{
				this.Rijndael.IV = this.MD5.ComputeHash(this.UTF8Encoding.GetBytes(this.IV));
			}

			this._isTouched = false;
		}
		#endregion // Private methods

		#region Public properties
		public StringEncrypterKeyHashAlgorithm KeyHashAlgorithm
		{
			get { return this._keyHashAlgorithm; }
			set
			{
				if (this._keyHashAlgorithm == value)
				{
					return;
				}

				this._keyHashAlgorithm = value;
				this._isTouched = true;
			}
		}

		public int KeySize
		{
			get
			{
				switch (this.KeyHashAlgorithm)
				{
					case StringEncrypterKeyHashAlgorithm.MD5:
						return this.MD5.HashSize;

					case StringEncrypterKeyHashAlgorithm.SHA2_256:
						return this.SHA256.HashSize;

					default:
						throw new InvalidOperationException(string.Format("The KeyHashAlgorithm {0} is unknown.", this.KeyHashAlgorithm));
				}
			}
		}

		public string Key
		{
			get { return this._key; }
			set
			{
				// Null and empty keys are rejected here, so the matching check in Prepare only
				// fires when Key was never assigned.
				if (value == null || value == string.Empty)
				{
					throw new ArgumentException("The key can not be null or an empty string.", "key");
				}

				// Assigning the same value leaves the flag alone, so no rehash happens.
				if (this._key == value)
				{
					return;
				}

				this._key = value;
				this._isTouched = true;
			}
		}

		public string IV
		{
			get { return this._iv; }
			set
			{
				if (this._iv == value)
				{
					return;
				}

				this._iv = value;
				this._isTouched = true;
			}
		}
		#endregion // Public properties

		#region Public methods
		public string Encrypt(byte[] arr)
		{
			this.Prepare();

			using (var encryptor = this.Rijndael.CreateEncryptor())
			{
				// Example: 5 input bytes pad to one 16-byte block, which becomes 24 Base64
				// characters.
				var retarr = encryptor.TransformFinalBlock(arr, 0, arr.Length);
				return Convert.ToBase64String(retarr);
			}
		}

		public string Encrypt(string value)
		{
			// A null string is encrypted as the empty string, which still yields one full padding
			// block.
			return Encrypt(this.UTF8Encoding.GetBytes(value ?? string.Empty));
		}

		public byte[] DecryptBytes(string value)
		{
			if (value == null || value == string.Empty)
			{
				throw new ArgumentException("The cipher string can not be null or an empty string.");
			}

			this.Prepare();

			using (var decryptor = this.Rijndael.CreateDecryptor())
			{
				// Text that is not Base64 throws FormatException here. A wrong key or IV usually
				// surfaces as a padding CryptographicException from TransformFinalBlock.
				var arr = Convert.FromBase64String(value);
				return decryptor.TransformFinalBlock(arr, 0, arr.Length);
			}
		}

		public string Decrypt(string value)
		{
			return this.UTF8Encoding.GetString(this.DecryptBytes(value));
		}
		#endregion Public methods
	}
}
