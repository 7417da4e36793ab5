using System;

/// <summary>
/// One saved int record: the record and its value.
/// </summary>
[Serializable]
public class RecordIntData
{
    public Record rEnum;
    public int rDat;
}
