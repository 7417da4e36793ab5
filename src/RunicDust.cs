using System;

/// <summary>
/// The premium currency: a count kept with a hash that the save checks.
/// </summary>
public static class RunicDust
{
    public enum RunicRewardOrigins
    {
        FreeChest,
        DailyReward,
        IAP,
        Playfab
    }

    public static int UIinteger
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

    public static int GetCount()
    {
        throw new NotImplementedException();
    }

    public static void Award(int amount, RunicRewardOrigins origin)
    {
        throw new NotImplementedException();
    }

    public static bool Spend(int amount, string itemName)
    {
        throw new NotImplementedException();
    }
}
