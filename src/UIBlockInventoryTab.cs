using System;

/// <summary>
/// The block inventory page: one collapsible group per biome plus the special and seasonal groups,
/// whose expanded state (biomeTabExpanded, last two slots for those groups) outlives the page.
/// </summary>
public class UIBlockInventoryTab : UISubcanvas
{
    public static bool[] biomeTabExpanded = new bool[Enum.GetValues(typeof(Biomes)).Length + 2];
}
