using System;

/// <summary>
/// The prestige currency: a count kept with a hash that the save checks.
/// </summary>
public static class EnderPearls
{
    public static event Action CurrencyUpdated;

    public static int UIinteger
    {
        get { throw new NotImplementedException(); }
    }

    public static string UIstring
    {
        get { throw new NotImplementedException(); }
    }

    public static void Setup(int count, string hash)
    {
        throw new NotImplementedException();
    }

    public static void Reset()
    {
        throw new NotImplementedException();
    }

    public static void GetCountAndHash(out int count, out string hash)
    {
        throw new NotImplementedException();
    }

    public static void Award(int amount)
    {
        throw new NotImplementedException();
    }

    public static bool Spend(int amount, string itemName)
    {
        throw new NotImplementedException();
    }
}
