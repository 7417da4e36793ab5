using System;

/// <summary>
/// Hashing for the save's integrity check.
/// </summary>
public static class SecurityController
{
    public static string SHAEncrypt(string p_input)
    {
        throw new NotImplementedException();
    }
}
