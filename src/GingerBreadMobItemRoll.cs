/*
 * On start, if MagicCrumbs is not yet owned, a 20% roll (NextDouble at or below 0.20) grants it,
 * plays a sound and pulses its image.
 */
using UnityEngine;
using M8;
using static Struts;

public class GingerBreadMobItemRoll : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
		if (!GameData.seasonalTreasures[(int)SeasonalTreasure.MagicCrumbs] && ResourceManager.rand.NextDouble() <= 0.20) {
			AudioManager.Play(ResourceManager.AudioLabel.ChestItemPickaxe);
			ResourceManager.imagePulse.showIndicator (
				SeasonalGear.GetTreasureImg(SeasonalTreasure.MagicCrumbs).texture
			);
			GameData.seasonalTreasures[(int)SeasonalTreasure.MagicCrumbs] = true;
		}
	}
	
}
