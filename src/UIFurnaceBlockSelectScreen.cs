using System;
using System.Collections;
using System.Collections.Generic;
using M8;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Furnace screen with one pooled group per biome. It adds one group for special blocks and one for
/// seasonal blocks, built on Show and released on Hide or Back.
/// </summary>
public class UIFurnaceBlockSelectScreen : UIScreenManager.UIScreen
{
	static UIFurnaceBlockSelectScreen()
	{
		// The array has two slots beyond the biome count for the two extra groups. Being static,
		// expansion state outlives each screen instance.
		UIFurnaceBlockSelectScreen.biomeTabExpanded = new bool[Enum.GetValues(typeof(Biomes)).Length + 2];
		for (int i = 0; i < UIFurnaceBlockSelectScreen.biomeTabExpanded.Length; i++)
		{
			UIFurnaceBlockSelectScreen.biomeTabExpanded[i] = false;
		}
	}

	public override void Show()
	{
		base.Show();
		int num = Enum.GetValues(typeof(Biomes)).Length;
		// The pool is sized to exactly one group per biome. The two extra groups are spawned
		// beyond that count.
		PoolController.CreatePool("FurnaceBiome").AddType(this.biomePrototype.transform, num, num, null);
		for (int i = 0; i < num; i++)
		{
			Transform transform = PoolController.Spawn("FurnaceBiome", this.biomePrototype.name, this.biomePrototype.name, this.layout.transform);
			UIBlockBiomeGroup component = transform.GetComponent<UIBlockBiomeGroup>();
			component.showSpecialBlocks = false;
			component.showSeasonalBlocks = false;
			component.showOutOfSeasonBlocks = true;
			// Groups are made for every biome value. Those with no smeltable blocks are hidden,
			// not skipped, so every biome still has a widget.
			component.targetBiome = (Biomes)i;
			component.UpdateView();
			bool active = false;
			// Special non-canon biomes count even when locked. They show only if the player holds
			// at least one block used in a furnace recipe of their blocks.
			bool flag = BiomeController.IsBiomeSpecialNonCannon((Biomes)i);
			if (GameData.biomesUnlocked[i] || flag)
			{
				List<BlockIndex> blockAffiliationsForBiome = BiomeController.Instance.GetBlockAffiliationsForBiome(component.targetBiome);
				for (int j = 0; j < blockAffiliationsForBiome.Count; j++)
				{
					// Block indices past the inventory's length are ignored so the inventory
					// lookups stay in range.
					if ((int)blockAffiliationsForBiome[j] < GameData.activeBlockInventory.Length)
					{
						bool hasRecipe = BlockLevelManager.BlockDataDict[blockAffiliationsForBiome[j]].HasRecipe;
						if (hasRecipe)
						{
							if (flag)
							{
								List<FurnaceRecipeComponent> furnaceRecipe = BlockLevelManager.BlockDataDict[blockAffiliationsForBiome[j]].FurnaceRecipe;
								for (int k = 0; k < furnaceRecipe.Count; k++)
								{
									if (GameData.activeBlockInventory[(int)furnaceRecipe[k].block] > 0)
									{
										active = true;
										break;
									}
								}
							}
							else
							{
								// For a normal unlocked biome, one block with a recipe is enough
								// to show it.
								active = true;
								break;
							}
						}
					}
				}
			}
			// SetActive is called only when the state differs, to avoid needless toggles.
			if (transform.gameObject.activeSelf != active)
			{
				transform.gameObject.SetActive(active);
			}
			if (UIFurnaceBlockSelectScreen.biomeTabExpanded[i])
			{
				component.ToggleView(true, true);
			}
			Biomes key = (Biomes)i;
			// Only biome groups go in the lookup used for scrolling. The two extra groups go only
			// in the list.
			if (!this.m_widgets.ContainsKey(key))
			{
				this.m_widgets.Add(key, component);
				this.m_widgetList.Add(component);
			}
		}
		Transform transform2 = PoolController.Spawn("FurnaceBiome", this.biomePrototype.name, this.biomePrototype.name, this.layout.transform);
		UIBlockBiomeGroup component2 = transform2.GetComponent<UIBlockBiomeGroup>();
		component2.targetBiome = Biomes.Plain;
		component2.showSpecialBlocks = true;
		component2.UpdateView();
		transform2.gameObject.SetActive(true);
		this.m_widgetList.Add(component2);
		if (UIFurnaceBlockSelectScreen.biomeTabExpanded[UIFurnaceBlockSelectScreen.biomeTabExpanded.Length - 2])
		{
			component2.ToggleView(true, true);
		}
		transform2 = PoolController.Spawn("FurnaceBiome", this.biomePrototype.name, this.biomePrototype.name, this.layout.transform);
		component2 = transform2.GetComponent<UIBlockBiomeGroup>();
		component2.targetBiome = Biomes.Plain;
		component2.showSeasonalBlocks = true;
		component2.showOutOfSeasonBlocks = false;
		component2.UpdateView();
		// The seasonal group is visible only while a season is active, and then it always starts
		// expanded.
		transform2.gameObject.SetActive(GameData.ACTIVE_SEASON != SpecialEvent.None);
		this.m_widgetList.Add(component2);
		if (UIFurnaceBlockSelectScreen.biomeTabExpanded[UIFurnaceBlockSelectScreen.biomeTabExpanded.Length - 1] || GameData.ACTIVE_SEASON != SpecialEvent.None)
		{
			component2.ToggleView(true, true);
		}
		for (int l = 0; l < this.m_widgetList.Count; l++)
		{
			this.m_widgetList[l].OnActivate();
		}
		// The scroll waits a frame so the groups have laid out first.
		base.StartCoroutine(CoroutineUtility.SimpleWaitFrame(new Action(this.OpenTargetBiome)));
	}

	public override void OnRegainActive()
	{
		base.OnRegainActive();
		base.StartCoroutine(CoroutineUtility.SimpleWaitFrame(new Action(this.OpenTargetBiome)));
	}

	private void OpenTargetBiome()
	{
		// If the current biome has no widget, the view does not scroll.
		if (!this.m_widgets.ContainsKey(BiomeController.CurrentBiome.biomeLocation))
		{
			return;
		}
		UIBlockBiomeGroup uiblockBiomeGroup = this.m_widgets[BiomeController.CurrentBiome.biomeLocation];
		this.targetBiomeTransform = uiblockBiomeGroup.transform;
		if (null != this.targetBiomeTransform)
		{
			base.StartCoroutine(this.TweenToBiome(uiblockBiomeGroup));
		}
	}

	private IEnumerator TweenToBiome(UIBlockBiomeGroup biome)
	{
		// Expanding and activating in separate frames lets the layout settle before the scroll
		// measures the child.
		yield return new WaitForEndOfFrame();
		biome.ExpandView(false);
		yield return new WaitForEndOfFrame();
		biome.OnActivate();
		this.tweenToTarget.ScrollToScrollviewChild(biome.transform as RectTransform);
		yield break;
	}

	public override void Hide()
	{
		this._Cleanup();
		this.RemoveSelf();
	}

	public override void OnBack()
	{
		this._Cleanup();
		base.OnBack();
		this.RemoveSelf();
	}

	/// <summary>
	/// Each group is contracted, its children released and deactivated before it returns to the
	/// pool, so a reused group starts collapsed and empty.
	/// </summary>
	private void _Cleanup()
	{
		for (int i = 0; i < this.m_widgetList.Count; i++)
		{
			this.m_widgetList[i].ContractView(false);
			this.m_widgetList[i].ReleaseChildren();
			this.m_widgetList[i].OnDeactivate();
			PoolController.ReleaseAuto(this.m_widgetList[i].transform);
		}
		this.m_widgets.Clear();
		this.m_widgetList.Clear();
	}

	public GameObject biomePrototype;

	public LayoutGroup layout;

	public ScrollViewTween tweenToTarget;

	public static bool[] biomeTabExpanded;

	private Transform targetBiomeTransform;

	private Dictionary<Biomes, UIBlockBiomeGroup> m_widgets = new Dictionary<Biomes, UIBlockBiomeGroup>();

	private List<UIBlockBiomeGroup> m_widgetList = new List<UIBlockBiomeGroup>();
}
