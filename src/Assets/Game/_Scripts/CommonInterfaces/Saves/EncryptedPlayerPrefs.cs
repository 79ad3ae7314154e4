/*
 * SetString always passes the value through EncryptLiteral before storing it, and GetString passes
 * any stored value through DecryptLiteral; a missing key returns defaultValue without decrypting
 * anything.
 */
using UnityEngine;

// PlayerPrefs strings stored encrypted (the literal cipher).
public static class EncryptedPlayerPrefs
{
	public static void SetString(string key, string value)
	{
		PlayerPrefs.SetString(key, value.EncryptLiteral());
	}

	public static string GetString(string key, string defaultValue)
	{
		return PlayerPrefs.HasKey(key) ? PlayerPrefs.GetString(key).DecryptLiteral() : defaultValue;
	}
}
