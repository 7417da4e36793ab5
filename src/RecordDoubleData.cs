using System;

/// <summary>
/// One saved double record: the record and its value.
/// </summary>
[Serializable]
public class RecordDoubleData
{
    public Record rEnum;
    public double rDat;
}
