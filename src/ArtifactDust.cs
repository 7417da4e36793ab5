using System;

/// <summary>
/// The artifact dust currency: its count with a tamper hash, spending, and the text shown for it.
/// </summary>
public static class ArtifactDust
{
    public static event Action CurrencyUpdated;

    public static string UIstring
    {
        get
        {
            throw new NotImplementedException();
        }
    }

    public static void Setup(int count, string hash)
    {
        throw new NotImplementedException();
    }

    public static void GetCountAndHash(out int count, out string hash)
    {
        throw new NotImplementedException();
    }

    public static bool Spend(int amount)
    {
        throw new NotImplementedException();
    }

    public static void Reset()
    {
        throw new NotImplementedException();
    }
}
