/// <summary>
/// Text encoding helpers.
/// </summary>
public static class TextController
{
    public static string GetUTF8String(byte[] p_bytes)
    {
        return System.Text.Encoding.UTF8.GetString(p_bytes);
    }
}
