/*
 * Keeps lifetime counters keyed by the Record enum, each stored as an int, double or string
 * according to a type map built in the static constructor. The map decides which of three
 * dictionaries holds a record. Every write method checks it first, so a value of the wrong type is
 * dropped. Saved values leave through FillSerializedLists and return through DeserializeData.
 * Changes to a small set of records are also forwarded to Analytics.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Fentetix;
using UnityEngine;

public static class RecordsController
{
    /// <summary>
    /// Maps each record to its storage type. A record missing from this map makes the write methods
    /// throw, because they index it directly, while the getters just return a default.
    /// </summary>
    private static Dictionary<Record, System.Type> recordPrimatives;
    /// <summary>
    /// Only writes to records in this set reach Analytics.UpdateStat.
    /// </summary>
    private static HashSet<Record> recordsToLogAsStats;

    //Primative Dictionaries
    private static Dictionary<Record, int> _recordIntDictionary;
    private static Dictionary<Record, double> _recordDoubleDictionary;
    /// <summary>
    /// The map as built holds only int and double records, so this dictionary starts empty.
    /// </summary>
    private static Dictionary<Record, string> _recordStringDictionary;

    /// <summary>
    /// The type map must exist before ResetFreshData runs, because the reset seeds each dictionary
    /// by walking the map.
    /// </summary>
    static RecordsController()
    {
        recordPrimatives = new Dictionary<Record, System.Type>
        {
            // Doubles =================================================================================================
            { Record.LifetimePicks, typeof(double) }, // Lifetime 1
            { Record.LifetimeTouches, typeof(double) },
            { Record.LifetimeTrueSwings, typeof(double) },
            { Record.LifetimeCriticals, typeof(double) },

            { Record.LifetimeBlocks, typeof(double) },
            { Record.LifetimeBlocksBroken, typeof(double) },

            // Ints ====================================================================================================
            { Record.PickaxePowerUses, typeof(int) },

            { Record.ChestsOpened, typeof(int) },
            { Record.EnderChestsOpened, typeof(int) },

            { Record.AdViews, typeof(int) }, // Lifetime 7
            { Record.OfferwallCompletions, typeof(int) },

            { Record.LastShareDay, typeof(int) },
            { Record.ArtifactDustEarned, typeof(int) },
            { Record.EnderPearlsEarned, typeof(int) },

            { Record.LifetimeRunic, typeof(int) },  // Lifetime 11
            { Record.RunicFromChests, typeof(int) },
            { Record.RunicFromDaily, typeof(int) },
            { Record.RunicFromIAP, typeof(int) },
            { Record.RunicFromOfferwall, typeof(int) },
            { Record.RunicFromOther, typeof(int) },
            { Record.IAPsAwarded, typeof(int) },
            { Record.IAPsPurchasedValid, typeof(int) },

            { Record.BunnyBossWins, typeof(int) },
            { Record.FestiveEggs, typeof(int) },
            { Record.GoldFestiveEggs, typeof(int) },

            { Record.MobCreepWins, typeof(int) },
            { Record.MobCreepChestWins, typeof(int) },
            { Record.MobCreepAstroWins, typeof(int) },
            { Record.MobTumbleweedWins, typeof(int) },
            { Record.MobGuardianWins, typeof(int) },
            { Record.MobStarfishWins, typeof(int) },
            { Record.MobOcelotWins, typeof(int) },
            { Record.MobAsteroidWins, typeof(int) },
            { Record.MobCreepBunnyWins, typeof(int) },
            { Record.MobCreepGingerWins, typeof(int) },
            { Record.MobCreepWitchWins, typeof(int) },

            { Record.FurnaceCrafts, typeof(int) },

            { Record.FurnaceDupes, typeof(int) },
            { Record.GlassPicksBroken, typeof(int) },
        };
        
        recordsToLogAsStats = new HashSet<Record>
        {
            Record.AdViews, Record.OfferwallCompletions
        };
        
        ResetFreshData();
    }

    /// <summary>
    /// Replaces all three dictionaries with new instances rather than clearing them, then gives
    /// every mapped record a zero or empty starting value.
    /// </summary>
    public static void ResetFreshData()
    {
        _recordIntDictionary = new Dictionary<Record, int>();
        _recordDoubleDictionary = new Dictionary<Record, double>();
        _recordStringDictionary = new Dictionary<Record, string>();

        foreach(Record r in recordPrimatives.Keys)
        {
            if (recordPrimatives[r] == typeof(int))
                _recordIntDictionary.Add(r, 0);
            else if (recordPrimatives[r] == typeof(double))
                _recordDoubleDictionary.Add(r, 0d);
            else if (recordPrimatives[r] == typeof(string))
                _recordStringDictionary.Add(r, string.Empty);
        }
    }

    /// <summary>
    /// Overlays saved values onto the current dictionaries. Records absent from the lists keep
    /// whatever they already held, such as the zeros from ResetFreshData. Null or empty lists are
    /// skipped. The indexer assignment adds any saved record that is not already present instead of
    /// rejecting it.
    /// </summary>
    public static void DeserializeData(List<RecordIntData> intList, List<RecordDoubleData> dubList, List<RecordStringData> strList)
    {
        if (intList != null && intList.Count > 0)
        {
            foreach (RecordIntData rid in intList)
            {
                _recordIntDictionary[rid.rEnum] = rid.rDat;
            }
        }

        if (dubList != null && dubList.Count > 0)
        {
            foreach (RecordDoubleData rdd in dubList)
            {
                _recordDoubleDictionary[rdd.rEnum] = rdd.rDat;
            }
        }
        
        if (strList != null && strList.Count > 0)
        {
            foreach (RecordStringData rsd in strList)
            {
                _recordStringDictionary[rsd.rEnum] = rsd.rDat;
            }
        }
    }
    
    /// <summary>
    /// A string-typed record is left unchanged. The analytics check still runs whatever the type.
    /// </summary>
    public static void IncrementRecord(Record r)
    {
        if (recordPrimatives[r] == typeof(int))
            _recordIntDictionary[r]++;
        else if (recordPrimatives[r] == typeof(double))
            _recordDoubleDictionary[r]++;

        CheckForStatUpdate(r);
    }

    /// <summary>
    /// Each SetRecord overload writes only when its parameter type matches the record's mapped
    /// type. Otherwise the value is ignored without error, though CheckForStatUpdate still runs.
    /// </summary>
    public static void SetRecord(Record r, int val)
    {
        if (recordPrimatives[r] == typeof(int))
            _recordIntDictionary[r] = val;
        
        CheckForStatUpdate(r);
    }

    public static void SetRecord(Record r, double val)
    {
        if (recordPrimatives[r] == typeof(double))
            _recordDoubleDictionary[r] = val;
        
        CheckForStatUpdate(r);
    }

    public static void SetRecord(Record r, string val)
    {
        if (recordPrimatives[r] == typeof(string))
            _recordStringDictionary[r] = val;
        
        CheckForStatUpdate(r);
    }

    /// <summary>
    /// Adds to the stored value under the same type rule, so passing an int for a double record
    /// changes nothing. A negative val lowers the count.
    /// </summary>
    public static void AddToRecord(Record r, int val)
    {
        if (recordPrimatives[r] == typeof(int))
            _recordIntDictionary[r] += val;
        
        CheckForStatUpdate(r);
    }

    public static void AddToRecord(Record r, double val)
    {
        if (recordPrimatives[r] == typeof(double))
            _recordDoubleDictionary[r] += val;
        
        CheckForStatUpdate(r);
    }

    private static void CheckForStatUpdate(Record r)
    {
        if (recordsToLogAsStats.Contains(r))
        {
            Analytics.UpdateStat(r);
        }
    }

    /// <summary>
    /// Returns 0 for a record that is not int-typed instead of throwing.
    /// </summary>
    public static int GetIntRecord(Record r)
    {
        return _recordIntDictionary.ContainsKey(r) ? _recordIntDictionary[r] : 0;
    }

    public static double GetDoubleRecord(Record r)
    {
        return _recordDoubleDictionary.ContainsKey(r) ? _recordDoubleDictionary[r] : 0d;
    }

    /// <summary>
    /// Searches the int, then the double, then the string dictionary and returns the first match.
    /// The double uses the current culture's ToString. An unknown record gives an empty string.
    /// </summary>
    public static string GetRecordAsString(Record r)
    {
        if (_recordIntDictionary.ContainsKey(r))
            return _recordIntDictionary[r].ToString();
        if (_recordDoubleDictionary.ContainsKey(r))
            return _recordDoubleDictionary[r].ToString();
        if (_recordStringDictionary.ContainsKey(r))
            return _recordStringDictionary[r];

        return string.Empty;
    }

    ///  ======================================  Serialization Zone  ======================================  ///
    /// These methods are for serializing the data and separating it out.
    /// I use a ton of lists to make sure all my data is being treated seperately.
    /// Serialization will fail if I try to serialize this monolithic dictionary instead.

    public static void FillSerializedLists(ref List<RecordIntData> intList, ref List<RecordDoubleData> dubList, ref List<RecordStringData> strList)
    {
        // The ref lists are replaced with new lists, so any list the caller passed in is left
        // untouched and not reused.
        intList = new List<RecordIntData>();
        dubList = new List<RecordDoubleData>();
        strList = new List<RecordStringData>();

        // Entries follow the map's enumeration order, one per record, each placed in the list
        // matching its mapped type.
        foreach (Record r in recordPrimatives.Keys)
        {
            if (recordPrimatives[r] == typeof(int))
                intList.Add(new RecordIntData { rEnum = r, rDat = _recordIntDictionary[r] });
            else if (recordPrimatives[r] == typeof(double))
                dubList.Add(new RecordDoubleData { rEnum = r, rDat = _recordDoubleDictionary[r] });
            else if (recordPrimatives[r] == typeof(string))
                strList.Add(new RecordStringData { rEnum = r, rDat = _recordStringDictionary[r] });
        }
    }

    /// <summary>
    /// Joins the raw values in list order with no separators. For example, int values 3 and 12
    /// followed by a double 0.5 give "3120.5". Separate records cannot be split back out of the
    /// result.
    /// </summary>
    public static string GenerateSerializedString(ref List<RecordIntData> intList, ref List<RecordDoubleData> dubList, ref List<RecordStringData> strList)
    {
        StringBuilder result = new StringBuilder();

        foreach (RecordIntData rid in intList)
            result.Append(rid.rDat);
        foreach (RecordDoubleData rdd in dubList)
            result.Append(rdd.rDat);
        foreach (RecordStringData rsd in strList)
            result.Append(rsd.rDat);

        return result.ToString();
    }
    ///  ================================================================================================  ///
}
