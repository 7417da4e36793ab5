using System;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// The artifact dust currency: its count with a tamper hash, spending, and the text shown for it.
/// </summary>
public static class ArtifactDust
{
    private static int s_count;

    public static event Action CurrencyUpdated;

    public static string UIstring
    {
        get { return s_count.ToString("N0"); }
    }

    /// <summary>
    /// A saved count whose hash does not match is dropped to 0.
    /// </summary>
    public static void Setup(int count, string hash)
    {
        SetCount(Hash(count) == hash ? count : 0);
    }

    public static void GetCountAndHash(out int count, out string hash)
    {
        count = s_count;
        hash = Hash(s_count);
    }

    public static void Award(int amount)
    {
        SetCount(s_count + amount);
    }

    public static bool Spend(int amount)
    {
        if (amount > s_count)
        {
            return false;
        }
        SetCount(s_count - amount);
        return true;
    }

    public static void Reset()
    {
        SetCount(0);
    }

    private static void SetCount(int count)
    {
        s_count = count;
        CurrencyUpdated?.Invoke();
    }

    private static string Hash(int count)
    {
        using (SHA256 sha = SHA256.Create())
        {
            return Convert.ToBase64String(sha.ComputeHash(Encoding.UTF8.GetBytes("artdust:" + count)));
        }
    }
}
