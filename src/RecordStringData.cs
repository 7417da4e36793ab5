using System;

/// <summary>
/// One saved string record: the record and its value.
/// </summary>
[Serializable]
public class RecordStringData
{
    public Record rEnum;
    public string rDat;
}
