using System;
using System.Text;

// Build-wide constants; URLs are kept encrypted (DecryptLiteral gives them back).
public static class Globals {
	public const string infoGitHubURL = "OBEYHl9ZRgg+AwNAAA4IDCAJCUEBGR4POAwAAkoDGQUxEQkHCxAGTyQdGA==";
}

// The literal cipher: XOR with the key, then Base64.
public static class LiteralCrypt {
	private static readonly byte[] ms_key = Encoding.UTF8.GetBytes("Pelnevia");

	public static string EncryptLiteral(this string text) {
		return Convert.ToBase64String(Xor(Encoding.UTF8.GetBytes(text)));
	}

	public static string DecryptLiteral(this string literal) {
		return Encoding.UTF8.GetString(Xor(Convert.FromBase64String(literal)));
	}

	private static byte[] Xor(byte[] data) {
		for (int i = 0; i < data.Length; i++) {
			data[i] ^= ms_key[i % ms_key.Length];
		}
		return data;
	}
}
