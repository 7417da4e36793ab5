using System;

/// <summary>
/// Text encoding helpers.
/// </summary>
public static class TextController
{
    public static string GetUTF8String(byte[] p_bytes)
    {
        throw new NotImplementedException();
    }
}
