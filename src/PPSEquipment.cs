/// <summary>
/// Armor and weapon gear that gives picks per second; armor comes before PPSGear.PPSArmorWeaponSplit.
/// </summary>
public enum PPSEquipment
{
    Helmet,
    Chestplate,
    Leggings,
    Boots,
    Sword,
    Axe,
    Shovel,
    Bow
}
