using System;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

/// <summary>
/// PlayerPrefs with the saved data encrypted. Key names are stored as a keyed hash and values as
/// AES-256-CBC with a random IV and an HMAC-SHA256 tag, written as hex text. A stored value that
/// is missing, edited or unreadable reads back as the default passed in.
/// </summary>
public class SecurityPlayerPrefs
{
	// The cipher, tag and key-name keys are all derived from this phrase, once, on first use.
	private const string	kPassphrase		= "SecurityPlayerPrefs";
	private const int		kDeriveIterations	= 10000;
	private const int		kBlockSize		= 16;	// AES block and IV size in bytes
	private const int		kTagSize		= 16;	// bytes of the HMAC kept after the ciphertext

	private static byte[]	mTagKey			= null;
	private static byte[]	mNameKey		= null;
	private static Aes		mAes			= null;

	// -------------------------------------------------------------------------------------------------
	public static void SetInt(string key, int value)
	{
		SetString(key, value.ToString(CultureInfo.InvariantCulture));
	}

	public static int GetInt(string key, int default_value)
	{
		string value;
		int result;
		if (TryGetString(key, out value) && Int32.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result))
		{
			return result;
		}
		return default_value;
	}

	public static void SetFloat(string key, float value)
	{
		// "R" keeps every bit of the float, so a value reads back exactly as it was saved.
		SetString(key, value.ToString("R", CultureInfo.InvariantCulture));
	}

	public static float GetFloat(string key, float default_value)
	{
		string value;
		float result;
		if (TryGetString(key, out value) && Single.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out result))
		{
			return result;
		}
		return default_value;
	}

	public static void SetString(string key, string value)
	{
		PlayerPrefs.SetString(HashKey(key), Encrypt(value));
	}

	public static string GetString(string key, string default_value)
	{
		string value;
		return TryGetString(key, out value) ? value : default_value;
	}

	public static void Save()
	{
		PlayerPrefs.Save();
	}

	// -------------------------------------------------------------------------------------------------
	/// <summary>
	/// 64-bit FNV-1a of the UTF-8 bytes: the same text gives the same number on every run and
	/// device (unlike string.GetHashCode).
	/// </summary>
	public static ulong CalculateHash64(string text)
	{
		ulong hash = 14695981039346656037UL;
		foreach (byte b in Encoding.UTF8.GetBytes(text))
		{
			hash ^= b;
			hash *= 1099511628211UL;
		}
		return hash;
	}

	/// <summary>
	/// Encrypts text to upper-case hex (IV, ciphertext, tag), which can be shown and typed back.
	/// </summary>
	public static string Encrypt(string text)
	{
		InitializeKeys();
		byte[] iv = RandomNumberGenerator.GetBytes(kBlockSize);
		byte[] cipher = mAes.EncryptCbc(Encoding.UTF8.GetBytes(text), iv, PaddingMode.PKCS7);

		byte[] data = new byte[kBlockSize + cipher.Length + kTagSize];
		Buffer.BlockCopy(iv, 0, data, 0, kBlockSize);
		Buffer.BlockCopy(cipher, 0, data, kBlockSize, cipher.Length);
		byte[] tag = HMACSHA256.HashData(mTagKey, new ReadOnlySpan<byte>(data, 0, kBlockSize + cipher.Length));
		Buffer.BlockCopy(tag, 0, data, kBlockSize + cipher.Length, kTagSize);
		return Convert.ToHexString(data);
	}

	/// <summary>
	/// The inverse of Encrypt. Text that is not a whole, untouched Encrypt result gives an empty
	/// string; it never throws.
	/// </summary>
	public static string Decrypt(string text)
	{
		string result;
		return TryDecrypt(text, out result) ? result : string.Empty;
	}

	// -------------------------------------------------------------------------------------------------
	private static bool TryGetString(string key, out string value)
	{
		// An Encrypt result is never empty, so an empty read means the key was never saved.
		string stored = PlayerPrefs.GetString(HashKey(key), string.Empty);
		value = null;
		return stored != string.Empty && TryDecrypt(stored, out value);
	}

	private static bool TryDecrypt(string text, out string result)
	{
		InitializeKeys();
		result = null;
		byte[] data;
		try
		{
			data = Convert.FromHexString(text.Trim());
		}
		catch (FormatException)
		{
			return false;
		}

		int cipher_length = data.Length - kBlockSize - kTagSize;
		if (cipher_length < kBlockSize || (cipher_length % kBlockSize) != 0)
		{
			return false;
		}

		byte[] tag = HMACSHA256.HashData(mTagKey, new ReadOnlySpan<byte>(data, 0, kBlockSize + cipher_length));
		if (!CryptographicOperations.FixedTimeEquals(new ReadOnlySpan<byte>(tag, 0, kTagSize), new ReadOnlySpan<byte>(data, kBlockSize + cipher_length, kTagSize)))
		{
			return false;
		}

		try
		{
			byte[] plain = mAes.DecryptCbc(new ReadOnlySpan<byte>(data, kBlockSize, cipher_length), new ReadOnlySpan<byte>(data, 0, kBlockSize), PaddingMode.PKCS7);
			result = Encoding.UTF8.GetString(plain);
		}
		catch (CryptographicException)
		{
			return false;
		}
		return true;
	}

	// The stored key name is a keyed hash of the real one: the same name always finds the same entry,
	// and the names themselves are not readable in storage.
	private static string HashKey(string key)
	{
		InitializeKeys();
		return Convert.ToHexString(HMACSHA256.HashData(mNameKey, Encoding.UTF8.GetBytes(key)));
	}

	private static void InitializeKeys()
	{
		if (mAes != null)
		{
			return;
		}
		byte[] salt = Encoding.UTF8.GetBytes(kPassphrase + " salt");
		byte[] material = Rfc2898DeriveBytes.Pbkdf2(kPassphrase, salt, kDeriveIterations, HashAlgorithmName.SHA256, 96);
		byte[] cipher_key = new byte[32];
		mTagKey = new byte[32];
		mNameKey = new byte[32];
		Buffer.BlockCopy(material, 0, cipher_key, 0, 32);
		Buffer.BlockCopy(material, 32, mTagKey, 0, 32);
		Buffer.BlockCopy(material, 64, mNameKey, 0, 32);
		mAes = Aes.Create();
		mAes.Key = cipher_key;
	}
}
