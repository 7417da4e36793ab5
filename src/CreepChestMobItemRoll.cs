/*
 * On start, asks ChestController for the next chest size and, only when that chest is added, shows
 * the chest discovery screen with its icon.
 */
using UnityEngine;
using M8;
using static Struts;

public class CreepChestMobItemRoll : MonoBehaviour {

	// Use this for initialization
	void Start () {
		ChestSize chestResult = ChestController.instance.DiscoverNextChest();
		if (ChestController.instance.TryAddChest(chestResult))
		{
			UIScreenManager.Instance.Show(UIChestDiscoverAnimation.PrefabScreenName);
			UIChestDiscoverAnimation chestDiscover = UIScreenManager.Instance.GetScreenComponent<UIChestDiscoverAnimation>();
			chestDiscover.SetChestIcon(chestResult);
		}
	}

}
