using System;

/// <summary>
/// Levels and picks-per-second rates of the armor and weapon gear.
/// </summary>
public static class PPSGear
{
    public const int PPSArmorWeaponSplit = 4;

    public static int maxPPSTierLevel
    {
        get { throw new NotImplementedException(); }
    }

    public static int FinalLevelForItem(PPSEquipment item)
    {
        throw new NotImplementedException();
    }

    public static double GetPPSrateForItem(PPSEquipment item, int level)
    {
        throw new NotImplementedException();
    }
}
