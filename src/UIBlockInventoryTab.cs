using System;

/// <summary>
/// The block inventory page: one collapsible group per biome plus the special and seasonal groups,
/// whose expanded state (biomeTabExpanded, last two slots for those groups) outlives the page.
/// </summary>
public class UIBlockInventoryTab : UISubcanvas
{
    public static bool[] biomeTabExpanded = new bool[Enum.GetValues(typeof(Biomes)).Length + 2];

    // One group per biome in Biomes order, then the special group and the seasonal group.
    public UIBlockBiomeGroup[] biomeGroups;

    /// <summary>
    /// A biome's group shows once the biome is unlocked; the special and seasonal groups always.
    /// </summary>
    protected override void Activate()
    {
        base.Activate();
        for (int i = 0; i < biomeGroups.Length; i++)
        {
            biomeGroups[i].gameObject.SetActive(i >= GameData.biomesUnlocked.Length || GameData.biomesUnlocked[i]);
            biomeGroups[i].OnActivate();
            biomeGroups[i].ToggleView(biomeTabExpanded[i], true);
        }
    }

    protected override void Deactivate()
    {
        base.Deactivate();
        foreach (UIBlockBiomeGroup group in biomeGroups)
        {
            group.OnDeactivate();
        }
    }
}
