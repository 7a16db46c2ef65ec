using System;

/// <summary>
/// Stand-in for the SDK's string decryption: each byte array the code passes here is an
/// RSA-encrypted text, and no key ships with this source. Nothing is decoded: the constant is
/// returned as it stands, as a tag ("enc:" and its first eight bytes in hex), so a log still
/// shows which message fired.
/// </summary>
public static class RsaStringDecryptor
{
    public static string DecryptString(byte[] encrypted, bool flag)
    {
        return "enc:" + Convert.ToHexString(encrypted, 0, Math.Min(8, encrypted.Length));
    }
}
