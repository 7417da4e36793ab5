/*
 * Builds a scroll list of biome groups for choosing furnace blocks. Show spawns one pooled group
 * per Biomes value and activates only those that are unlocked or special and hold a block with a
 * furnace recipe, then appends two extra groups for special and seasonal blocks. m_widgets maps
 * biomes to their groups for scrolling, while m_widgetList holds every group, extras included, for
 * activation and cleanup. A frame later the current biome is expanded and scrolled into view, and
 * Hide or OnBack return every group to the pool.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using M8;
using UnityEngine;
using UnityEngine.UI;

public class UIFurnaceBlockSelectScreen : UIScreenManager.UIScreen
{
	static UIFurnaceBlockSelectScreen()
	{
		// Two slots past the biome count: index Length-2 stores the special-blocks group's state
		// and Length-1 the seasonal group's, as Show reads them.
		UIFurnaceBlockSelectScreen.biomeTabExpanded = new bool[Enum.GetValues(typeof(Biomes)).Length + 2];
		for (int i = 0; i < UIFurnaceBlockSelectScreen.biomeTabExpanded.Length; i++)
		{
			UIFurnaceBlockSelectScreen.biomeTabExpanded[i] = false;
		}
	}

	public override void Show()
	{
		base.Show();
		int biomeCount = Enum.GetValues(typeof(Biomes)).Length;
		// The "FurnaceBiome" pool name must match the Spawn calls below.
		PoolController.CreatePool("FurnaceBiome").AddType(this.biomePrototype.transform, biomeCount, biomeCount, null);
		for (int i = 0; i < biomeCount; i++)
		{
			Transform groupTransform = PoolController.Spawn("FurnaceBiome", this.biomePrototype.name, this.biomePrototype.name, this.layout.transform);
			UIBlockBiomeGroup biomeGroup = groupTransform.GetComponent<UIBlockBiomeGroup>();
			biomeGroup.showSpecialBlocks = false;
			biomeGroup.showSeasonalBlocks = false;
			biomeGroup.showOutOfSeasonBlocks = true;
			biomeGroup.targetBiome = (Biomes)i;
			biomeGroup.UpdateView();
			// An unlocked ordinary biome turns active on its first affiliated block that has a
			// recipe. A special non-canon biome counts even when locked, but turns active only if
			// some recipe ingredient of such a block has a stock above 0 in activeBlockInventory.
			bool active = false;
			bool isSpecialNonCanon = BiomeController.IsBiomeSpecialNonCannon((Biomes)i);
			if (GameData.biomesUnlocked[i] || isSpecialNonCanon)
			{
				List<BlockIndex> blockAffiliationsForBiome = BiomeController.Instance.GetBlockAffiliationsForBiome(biomeGroup.targetBiome);
				for (int j = 0; j < blockAffiliationsForBiome.Count; j++)
				{
					// Block indices at or beyond the inventory length are skipped.
					if ((int)blockAffiliationsForBiome[j] < GameData.activeBlockInventory.Length)
					{
						if (BlockLevelManager.BlockDataDict[blockAffiliationsForBiome[j]].HasRecipe)
						{
							if (isSpecialNonCanon)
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
								active = true;
								break;
							}
						}
					}
				}
			}
			// SetActive is called only when the state differs, since a pooled group may keep its
			// earlier state.
			if (groupTransform.gameObject.activeSelf != active)
			{
				groupTransform.gameObject.SetActive(active);
			}
			// Restores the expanded state kept in the static array across instances.
			if (UIFurnaceBlockSelectScreen.biomeTabExpanded[i])
			{
				biomeGroup.ToggleView(true, true);
			}
			Biomes key = (Biomes)i;
			// Dictionary.Add throws on an existing key, so the guard keeps a second entry for one
			// biome from being added.
			if (!this.m_widgets.ContainsKey(key))
			{
				this.m_widgets.Add(key, biomeGroup);
				this.m_widgetList.Add(biomeGroup);
			}
		}
		// The special-blocks group is keyed to Plain, is always shown and is only listed, not
		// mapped, so OpenTargetBiome never targets it.
		Transform extraGroupTransform = PoolController.Spawn("FurnaceBiome", this.biomePrototype.name, this.biomePrototype.name, this.layout.transform);
		UIBlockBiomeGroup extraGroup = extraGroupTransform.GetComponent<UIBlockBiomeGroup>();
		extraGroup.targetBiome = Biomes.Plain;
		extraGroup.showSpecialBlocks = true;
		extraGroup.UpdateView();
		extraGroupTransform.gameObject.SetActive(true);
		this.m_widgetList.Add(extraGroup);
		if (UIFurnaceBlockSelectScreen.biomeTabExpanded[UIFurnaceBlockSelectScreen.biomeTabExpanded.Length - 2])
		{
			extraGroup.ToggleView(true, true);
		}
		extraGroupTransform = PoolController.Spawn("FurnaceBiome", this.biomePrototype.name, this.biomePrototype.name, this.layout.transform);
		extraGroup = extraGroupTransform.GetComponent<UIBlockBiomeGroup>();
		extraGroup.targetBiome = Biomes.Plain;
		extraGroup.showSeasonalBlocks = true;
		extraGroup.showOutOfSeasonBlocks = false;
		extraGroup.UpdateView();
		// The seasonal group is shown only while a season is active and is expanded whenever a
		// season is active, even if its saved flag is false.
		extraGroupTransform.gameObject.SetActive(GameData.ACTIVE_SEASON != SpecialEvent.None);
		this.m_widgetList.Add(extraGroup);
		if (UIFurnaceBlockSelectScreen.biomeTabExpanded[UIFurnaceBlockSelectScreen.biomeTabExpanded.Length - 1] || GameData.ACTIVE_SEASON != SpecialEvent.None)
		{
			extraGroup.ToggleView(true, true);
		}
		// OnActivate runs only after every group, extras included, is configured and placed.
		for (int i = 0; i < this.m_widgetList.Count; i++)
		{
			this.m_widgetList[i].OnActivate();
		}
		// Opening the target biome is deferred through SimpleWaitFrame instead of being called
		// directly.
		base.StartCoroutine(CoroutineUtility.SimpleWaitFrame(new Action(this.OpenTargetBiome)));
	}

	public override void OnRegainActive()
	{
		base.OnRegainActive();
		base.StartCoroutine(CoroutineUtility.SimpleWaitFrame(new Action(this.OpenTargetBiome)));
	}

	/// <summary>
	/// Returns without scrolling when the current biome has no mapped group.
	/// </summary>
	private void OpenTargetBiome()
	{
		if (!this.m_widgets.ContainsKey(BiomeController.CurrentBiome.biomeLocation))
		{
			return;
		}
		UIBlockBiomeGroup biomeGroup = this.m_widgets[BiomeController.CurrentBiome.biomeLocation];
		this.targetBiomeTransform = biomeGroup.transform;
		if (null != this.targetBiomeTransform)
		{
			base.StartCoroutine(this.TweenToBiome(biomeGroup));
		}
	}

	/// <summary>
	/// The two end-of-frame waits split expanding from activating and scrolling, so the scroll
	/// target is measured after the expansion.
	/// </summary>
	private IEnumerator TweenToBiome(UIBlockBiomeGroup biome)
	{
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
	/// Each group is contracted, emptied and deactivated before it returns to the pool, and both
	/// collections are then cleared so the next Show starts empty.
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

	/// <summary>
	/// Static so expanded states survive across instances.
	/// </summary>
	public static bool[] biomeTabExpanded;

	private Transform targetBiomeTransform;

	private Dictionary<Biomes, UIBlockBiomeGroup> m_widgets = new Dictionary<Biomes, UIBlockBiomeGroup>();

	private List<UIBlockBiomeGroup> m_widgetList = new List<UIBlockBiomeGroup>();
}
