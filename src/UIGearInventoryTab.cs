/*
 * Builds the gear inventory list once: on first activation it spawns one pooled row per GearGroup
 * value under the layout and keys it in m_dict. Every activation then sums unlocked and unlockable
 * counts across rows into a localized parameter, refreshing each row, and forces the layout to
 * rebuild.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using M8;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

public class UIGearInventoryTab : UISubcanvas
{
	private const string unlockParamKey = "UNLOCKS";
	public GameObject inventoryRowTemplate;
	public LayoutGroup layout;
	public Transform UnlockCountTrans;
	public LocalizationParamsManager UnlockCountParam;
    private bool m_init;
    Dictionary<GearInventoryScrollView.GearGroup, UIGearInventoryGroupView> m_dict = new Dictionary<GearInventoryScrollView.GearGroup, UIGearInventoryGroupView>();
	protected override void Activate()
	{
		base.Activate ();

        if (!m_init)
        {
            SpawnItems();
            m_init = true;
        }

		UpdateUnlockCount ();

        // Toggling the layout marks it dirty; the coroutine then rebuilds it immediately and
        // re-enables it at end of frame.
        layout.enabled = false;
        layout.enabled = true;
        StartCoroutine(DelayRefreshLayout());

    }
    private IEnumerator DelayRefreshLayout()
    {
        layout.enabled = false;
        LayoutRebuilder.ForceRebuildLayoutImmediate(layout.transform as RectTransform); 
        yield return new WaitForEndOfFrame();
        layout.enabled = true;
    }
    void SpawnItems()
	{
		int numGroups = Enum.GetValues (typeof(GearInventoryScrollView.GearGroup)).Length;
		// Pool sized to the number of enum values so every group gets a row.
		PoolController.CreatePool ("UIGearRows").AddType (inventoryRowTemplate.transform, numGroups, numGroups, null);

		foreach (GearInventoryScrollView.GearGroup gearGroup in Enum.GetValues(typeof(GearInventoryScrollView.GearGroup))) 
        {
			Transform newRow = PoolController.Spawn ("UIGearRows", inventoryRowTemplate.name, inventoryRowTemplate.name, layout.transform);
			UIGearInventoryGroupView groupInvRowView = newRow.GetComponent<UIGearInventoryGroupView> ();
			groupInvRowView.gearGroup = gearGroup;
			groupInvRowView.SpawnChildren ();
			groupInvRowView.UpdateView ();
			m_dict.Add (gearGroup, groupInvRowView);
		}
        // Keeps the unlock count below all spawned rows.
        UnlockCountTrans.SetAsLastSibling();

        layout.enabled = false;
        layout.enabled = true;
        StartCoroutine(DelayRefreshLayout());
        UpdateUnlockCount();
    }
	void UpdateUnlockCount()
	{
		int numUnlocked = 0;
		int numUnlockable = 0;
		// Totals over all rows and refreshes each row in the same pass, giving text like "12 /
		// 40".
		if (m_dict.Keys.Count > 0) 
		{
			foreach (GearInventoryScrollView.GearGroup key in m_dict.Keys ) 
			{
				var row = m_dict [key];
				numUnlockable += row.GetNumUnlockable();
				numUnlocked += row.GetNumUnlocked();
				row.UpdateView ();
			}
		}
		UnlockCountParam.SetParameterValue (unlockParamKey, numUnlocked.ToString () + " / " + numUnlockable.ToString (), true);
	}

}
