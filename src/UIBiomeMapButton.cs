using UnityEngine;

/// <summary>
/// A biome on the biome map ("BiomeScreen"): travels there when it is unlocked, with the biome
/// change effect, else opens its unlock popup.
/// </summary>
public class UIBiomeMapButton : MonoBehaviour
{
    public Biomes biome;
    public psBiomeChange biomeChange;

    public void OnClick()
    {
        if (GameData.biomesUnlocked[(int)biome])
        {
            UIScreenManager.Instance.BackToRoot();
            biomeChange.changeBiome(biome);
            GameLogic.Instance.StartCoroutine(GameLogic.Instance.BiomeSwitchPopupChecks());
        }
        else
        {
            UIScreenManager.Instance.Show("BiomeUnlockPopup");
            UIScreenManager.Instance.GetScreenComponent<UIBiomeUnlockPopup>().SetBiome(biome);
        }
    }
}
