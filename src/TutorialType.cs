/// <summary>
/// The tutorials; GameData.tutorialsCompleted is indexed by these values.
/// </summary>
public enum TutorialType
{
    FTE1_swing = 0,
    FTE2_buy = 1,
    FTE3_skill = 2,
    FTE4_chest = 3,
    FTE5_ability = 4,
    PickaxeUpgrade = 5,
    SwingStaminaMeter = 6,
    HowToOpenChests = 7,
    ClickBioming = 8
}
