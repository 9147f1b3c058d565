using System;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

/// <summary>
/// PlayerPrefs with hashed key names and AES-encrypted values (stored as Base64 strings).
/// A value that is missing or fails to decrypt or parse reads as the default.
/// </summary>
public static class EncryptedPlayerPrefs
{
	private static readonly byte[] aesKey = Hash(SHA256.Create(), "EncryptedPlayerPrefs/key");
	private static readonly byte[] aesIV = Hash(MD5.Create(), "EncryptedPlayerPrefs/iv");

	public static int GetInt(string key)
	{
		return GetInt(key, 0);
	}

	public static int GetInt(string key, int defaultValue)
	{
		int value;
		return int.TryParse(GetRaw(key), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
	}

	public static void SetInt(string key, int value)
	{
		SetRaw(key, value.ToString(CultureInfo.InvariantCulture));
	}

	public static float GetFloat(string key, float defaultValue)
	{
		float value;
		return float.TryParse(GetRaw(key), NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
	}

	public static void SetFloat(string key, float value)
	{
		SetRaw(key, value.ToString("R", CultureInfo.InvariantCulture));
	}

	public static string GetString(string key, string defaultValue)
	{
		return GetRaw(key) ?? defaultValue;
	}

	public static void SetString(string key, string value)
	{
		SetRaw(key, value);
	}

	public static bool GetBool(string key, bool defaultValue)
	{
		string value = GetRaw(key);
		return value == "1" ? true : value == "0" ? false : defaultValue;
	}

	public static void SetBool(string key, bool value)
	{
		SetRaw(key, value ? "1" : "0");
	}

	/// <summary>
	/// An unset date reads as a UTC DateTime with Ticks == 0.
	/// </summary>
	public static DateTime GetUtcDate(string key)
	{
		long ticks;
		if (!long.TryParse(GetRaw(key), NumberStyles.Integer, CultureInfo.InvariantCulture, out ticks))
			ticks = 0;
		return new DateTime(ticks, DateTimeKind.Utc);
	}

	public static void SetUtcDate(string key, DateTime value)
	{
		SetRaw(key, value.ToUniversalTime().Ticks.ToString(CultureInfo.InvariantCulture));
	}

	public static void Save()
	{
		PlayerPrefs.Save();
	}

	private static byte[] Hash(HashAlgorithm algorithm, string text)
	{
		using (algorithm)
			return algorithm.ComputeHash(Encoding.UTF8.GetBytes(text));
	}

	private static string HashKey(string key)
	{
		return BitConverter.ToString(Hash(MD5.Create(), key)).Replace("-", string.Empty);
	}

	private static Aes Cipher()
	{
		Aes aes = Aes.Create();
		aes.Mode = CipherMode.CBC;
		aes.Padding = PaddingMode.PKCS7;
		aes.Key = aesKey;
		aes.IV = aesIV;
		return aes;
	}

	private static void SetRaw(string key, string value)
	{
		byte[] data = Encoding.UTF8.GetBytes(value ?? string.Empty);
		using (Aes aes = Cipher())
		using (ICryptoTransform encryptor = aes.CreateEncryptor())
			PlayerPrefs.SetString(HashKey(key), Convert.ToBase64String(encryptor.TransformFinalBlock(data, 0, data.Length)));
	}

	/// <summary>
	/// The decrypted value, or null when unset or not decryptable.
	/// </summary>
	private static string GetRaw(string key)
	{
		string hashedKey = HashKey(key);
		if (!PlayerPrefs.HasKey(hashedKey))
			return null;
		try
		{
			byte[] data = Convert.FromBase64String(PlayerPrefs.GetString(hashedKey));
			// A cipher text holds at least the padding block; an empty one does not decrypt.
			if (data.Length == 0)
				return null;
			using (Aes aes = Cipher())
			using (ICryptoTransform decryptor = aes.CreateDecryptor())
				return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(data, 0, data.Length));
		}
		catch (FormatException)
		{
			return null;
		}
		catch (CryptographicException)
		{
			return null;
		}
	}
}
