using System.Security.Cryptography;
using System.Text;

/// <summary>
/// Hashing for the save's integrity check.
/// </summary>
public static class SecurityController
{
    /// <summary>
    /// The SHA-256 of the text's UTF-8 bytes, as lowercase hex.
    /// </summary>
    public static string SHAEncrypt(string p_input)
    {
        byte[] digest = SHA256.HashData(Encoding.UTF8.GetBytes(p_input));
        StringBuilder hex = new StringBuilder(digest.Length * 2);
        foreach (byte b in digest)
        {
            hex.Append(b.ToString("x2"));
        }
        return hex.ToString();
    }
}
