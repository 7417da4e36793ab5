using System;
using System.Security.Cryptography;
using System.Text;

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

    private static readonly Record[] m_originRecords = { Record.RunicFromChests, Record.RunicFromDaily, Record.RunicFromIAP, Record.RunicFromOfferwall };
    private static int m_count;

    public static int UIinteger
    {
        get { return m_count; }
    }

    /// <summary>
    /// A count whose hash does not match is not taken: the player starts from none.
    /// </summary>
    public static void Setup(int count, string hash)
    {
        m_count = CheckedCount("runic", count, hash);
    }

    public static void Reset()
    {
        m_count = 0;
    }

    public static void GetCountAndHash(out int count, out string hash)
    {
        count = m_count;
        hash = Hash("runic", m_count);
    }

    public static int GetCount()
    {
        return m_count;
    }

    public static void Award(int amount, RunicRewardOrigins origin)
    {
        m_count += amount;
        RecordsController.AddToRecord(Record.LifetimeRunic, amount);
        RecordsController.AddToRecord(m_originRecords[(int)origin], amount);
    }

    public static bool Spend(int amount, string itemName)
    {
        if (amount > m_count)
        {
            return false;
        }
        m_count -= amount;
        Analytics.LogRunicSpent(amount, itemName);
        return true;
    }

    /// <summary>
    /// The hash the save keeps beside a currency count.
    /// </summary>
    public static string Hash(string currency, int count)
    {
        byte[] digest = SHA256.HashData(Encoding.UTF8.GetBytes(currency + ":" + count + ":mined-not-minted"));
        return Convert.ToHexString(digest, 0, 16);
    }

    public static int CheckedCount(string currency, int count, string hash)
    {
        if (count != 0 && hash != Hash(currency, count))
        {
            Analytics.LogHashFailure(currency);
            return 0;
        }
        return count;
    }
}
