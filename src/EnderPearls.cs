/*
 * Keeps the pearl count in one private field. Every change goes through SetCount, which raises
 * CurrencyUpdated. The count is saved and loaded with a hash that RunicDust computes under the
 * "ender" key.
 */
using System;

/// <summary>
/// The prestige currency: a count kept with a hash that the save checks.
/// </summary>
public static class EnderPearls
{
    public static event Action CurrencyUpdated;

    private static int m_count;

    public static int UIinteger
    {
        get { return m_count; }
    }

    public static string UIstring
    {
        get { return m_count.ToString("n0"); }
    }

    public static void Setup(int count, string hash)
    {
        // The loaded count is checked by RunicDust.CheckedCount against its hash before it is set.
        SetCount(RunicDust.CheckedCount("ender", count, hash));
    }

    public static void Reset()
    {
        SetCount(0);
    }

    public static void GetCountAndHash(out int count, out string hash)
    {
        count = m_count;
        hash = RunicDust.Hash("ender", m_count);
    }

    public static void Award(int amount)
    {
        RecordsController.AddToRecord(Record.EnderPearlsEarned, amount);
        SetCount(m_count + amount);
    }

    public static bool Spend(int amount, string itemName)
    {
        // Spending more than is held changes and logs nothing. Spending exactly the balance is
        // allowed and leaves 0.
        if (amount > m_count)
        {
            return false;
        }
        SetCount(m_count - amount);
        Analytics.LogEnderPearlsSpent(amount, itemName);
        return true;
    }

    private static void SetCount(int p_count)
    {
        m_count = p_count;
        if (CurrencyUpdated != null)
        {
            CurrencyUpdated();
        }
    }
}
