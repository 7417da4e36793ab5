/*
 * Runs the chest-opening sequence. Start plays the intro animation and the fall sound, and loops
 * ambience on a borrowed interruptable audio source. It also converts the 3D spawn point to screen
 * coordinates and creates the pools once. OpenChest does nothing until ChestIntroComplete has been
 * called, and it needs SetupWithChestData to have supplied the drops first. Its first call
 * reserves one layout slot per item and starts DoSpawnDrops. Later calls, while pulsing is on and
 * no highlight drop is showing, pulse the chest and emit the next reward. Once the fade after the
 * last item ends, the next OpenChest releases every pooled object, may repeat the chest, and
 * destroys this object.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using M8;
using UnityEngine;
using UnityEngine.UI;

public class ChestAnimationNew : MonoBehaviour
{
	/// <summary>
	/// Copied into m_currDelayBetweenItems when the drop starts. The final fade waits this long,
	/// and any positive value makes every drop play its audio label.
	/// </summary>
	public float DELAY_BETWEEN_ITEMS = 0.5f;
	public float SPAWN_START_DELAY = 0.5f;
	/// <summary>
	/// Flight time from the spawn point, and also the delay before a drop moves into its layout
	/// slot. The scale-back uses a quarter of it: 0.5 gives 0.125 s.
	/// </summary>
	public float ANIM_SPEED = 0.5f;
	/// <summary>
	/// Replaces ANIM_SPEED for a stall drop's scale-up, scale-back and layout move; the flight
	/// itself still takes ANIM_SPEED.
	/// </summary>
	public float ANIM_STALL_SPEED = 1.5f;

	/// <summary>
	/// Seconds that IsHighlightDrop stays true after a stall drop, so OpenChest spawns nothing more
	/// during that time.
	/// </summary>
	private const float ANIM_HIGHLIGHT_WAIT = 1.0f;

	private bool IntroComplete = false;    // prevent input & anim controller from moving onward
	private bool DropStarted = false;      // intro is done and items are dropping (start)
	private bool DropFinished = false;     // all drops are done and UI controller is waiting
	/// <summary>
	/// Cleared when the last item begins; after that OpenChest stops emitting drops.
	/// </summary>
	private bool ShouldContinueToPulse = true;
	/// <summary>
	/// True for ANIM_HIGHLIGHT_WAIT seconds after a stall drop.
	/// </summary>
	private bool IsHighlightDrop = false;

	public Animation ChestIntroAnimation;
	public Animation ChestOpenAnimation;
	public AnimationClip ChestOpenPulse;
	public Camera chestCamera;  // substitute for canvas world camera
	public GameObject chestItemPrefab;
	public AudioClip ChestOpenAudio;
	public AudioClip ChestFallAudio;
	public AudioClip ChestAmbianceAudio;
	public AudioClip FindRareItemEffect;
	public Transform chestItemSpawnPoint;  // starting point in 3D space
	public Transform chestItemTweenDestination;  // for entering the layout
	public Transform canvasRoot;  // for entering the layout
	public UIGridLayout layout;
	public GameObject layoutDummyPrefab;  // template reference; all spawned items should be children of a layout
	public UnityEngine.UI.Image fadeGUIImage;

	private Vector2 chestItemSpawnPointScreenSpace;  //  in 3D space, chest is off-center from UI

	/// <summary>
	/// Rewards still to show. DoSpawnDrops consumes them by shrinking arrays and nulling fields, so
	/// the object passed in is changed.
	/// </summary>
	private ChestDrops m_drops;
	private float m_currDelayBetweenItems = 0.0f;
	/// <summary>
	/// Layout slot for the next emitted drop; the nth drop lands in slot n.
	/// </summary>
	private int m_dropIndex = 0;

	private AudioSource InterruptableAudioSource;

	/// <summary>
	/// Static, so the pools are made once for all instances, even after this object is destroyed.
	/// </summary>
	private static bool s_initPools = false;
	/// <summary>
	/// Both layout dummies and emitted drops; EndChestAnimation releases them together.
	/// </summary>
	private List<Transform> m_spawnedPoolObjects = new List<Transform>();

	/// <summary>
	/// The most recent non-final drop stays enlarged at the tween destination until the next
	/// DoSpawnDrops call moves it into its slot using these three values.
	/// </summary>
	private RectTransform m_prevEmit = null;
	private Vector3 m_prevLayoutPositionTarget = Vector3.zero;
	private Vector3 m_prevEmitScale = Vector3.zero;

	private void Start()
	{
		// start the play intro
		ChestIntroAnimation.Play();
		AudioManager.Play( ChestFallAudio, 0.3f );

		// The source is handed back in OnDestroy; if it is null, the ambience is skipped.
		InterruptableAudioSource = AudioManager.GetInterruptableAudioSource();
		if ( null != InterruptableAudioSource )
		{
			InterruptableAudioSource.clip = ChestAmbianceAudio;
			InterruptableAudioSource.loop = true;
			InterruptableAudioSource.Play();
		}

		// for proper spawn alignment in UI, we get XY coords (Z not needed) in screen space.  0/0 is bottom-left of screen, so we need to push our canvas coords accordingly
		Vector3 positionOrthographic = chestCamera.WorldToScreenPoint( chestItemSpawnPoint.position );
		this.chestItemSpawnPointScreenSpace = new Vector2( positionOrthographic.x, positionOrthographic.y );

		// create pools once
		if (!s_initPools)
		{
			// The instance is named after the prefab so that Spawn, which looks items up by prefab
			// name, finds this type.
			GameObject inst = GameObject.Instantiate(chestItemPrefab);
			inst.name = chestItemPrefab.name;
			Pool pool = PoolController.CreatePool("3dChestDrop");
			pool.AddType(inst.transform, 10, 25);

			inst = GameObject.Instantiate(layoutDummyPrefab);
			inst.name = layoutDummyPrefab.name;
			pool = PoolController.CreatePool("3dChestDrop");
			pool.AddType(inst.transform, 10, 25);

			s_initPools = true;
		}
	}

	private void OnDestroy()
	{
		if (null != InterruptableAudioSource)
		{
			AudioManager.ReturnInterruptableAudioSource(InterruptableAudioSource);
		}
	}

	public void ChestIntroComplete()
	{
		this.IntroComplete = true;
	}

	public void SetupWithChestData( ChestDrops generatedChestDrops )
	{
		this.m_drops = generatedChestDrops;
	}

	public void OpenChest()
	{
		// don't open until intro is done
		if (!this.IntroComplete)
		{
			return;
		}

		// start staggered drop indefinitely until the chest has run out of drops
		if (!DropStarted)
		{
			ChestOpenAnimation.Play();
			AudioManager.Play(ChestOpenAudio, 0f);

			// One dummy per item, so the layout reserves every slot before any drop arrives;
			// EmitDrop reads slot positions by index.
			int numItems = m_drops.numGenereatedItems;

			// spawn layout dummies
			for ( int i = 0; i < numItems; i += 1 )
			{
				Transform dummyTr = PoolController.Spawn( "3dChestDrop", this.layoutDummyPrefab.name, this.layoutDummyPrefab.name, this.layout.transform );
				this.layout.AddObject( dummyTr );
				this.m_spawnedPoolObjects.Add( dummyTr );
			}
			// adding in the middle of an anim can misalign things
			this.layout.BalanceRows();

			// start anim
			m_currDelayBetweenItems = DELAY_BETWEEN_ITEMS;
			StartCoroutine( DoSpawnDrops() );

			DropStarted = true;
		}
		// as a "hit the chest" proper response, keep pulsating
		else if (this.ShouldContinueToPulse && !this.IsHighlightDrop)
		{
			// The pulse clip is played by name on the intro Animation component.
			ChestIntroAnimation.Play( this.ChestOpenPulse.name );

			// generate a new item and play some audio
			StartCoroutine(DoSpawnDrops());
		}

		// if all drops are generated, stop the animation; remove the chest UI
		if (DropFinished)
		{
			// DropFinished is set only when the final fade completes, so the first tap after that
			// closes the chest.
			EndChestAnimation();
		}
	}

	public void EndChestAnimation()
	{
		// release all drops into the pool
		for ( int i = 0; i < m_spawnedPoolObjects.Count; i += 1 )
		{
			PoolController.ReleaseAuto( this.m_spawnedPoolObjects[ i ] );
		}
		m_spawnedPoolObjects.Clear();

		// check if we're using comet chest and need to open again!!
		if ( GameData.chestRepeatRemaining > 0 )
		{
			// Decremented before the repeat opens, and each repeat runs this check again. For
			// example, 2 gives two more openings of the same size.
			GameData.chestRepeatRemaining -= 1;
			ChestController.instance.StartChestOpen( this.m_drops.size, repeatChest: true );  // repeat the chest open
		}

		// and destroy self
		GameObject.Destroy(this.gameObject);
	}

	/// <summary>
	/// Each call shows at most one reward. It takes the first remaining one in this order: blocks,
	/// companion, seasonal item, specific seasonal gear, chest treasure, seasonal treasure,
	/// seasonal special, pickaxe, artifacts, abilities, runic. Each loop body stops at index 0. It
	/// removes the head by copying the rest into a new array one shorter, so 3 blocks leave 2. Once
	/// everything is consumed, a call emits nothing.
	/// </summary>
	private IEnumerator DoSpawnDrops()
	{
		if (m_drops == null)
		{
			yield break;
		}

		// A count of at most 1 marks this drop as the last one: pulsing stops and the drop moves
		// itself into its slot.
		bool isLastItem = m_drops.numGenereatedItems <= 1;

		// last item: stop pulsing
		if ( isLastItem )
		{
			ShouldContinueToPulse = false;

			// with the final item thrown, fade out alongside finishing the drop anim
			LeanTween.alpha( this.fadeGUIImage.rectTransform, 0.8f, 1.0f ).setEase( LeanTweenType.easeInCubic ).setOnComplete( () =>
				{
					DropFinished = true;
				} ).setDelay( m_currDelayBetweenItems );
		}

		// new drop is emitting well before update; so we need to delay processing to avoid animating over a dying layout object
		yield return new WaitForEndOfFrame();

		// first process the previous emitted drop with layout formatting
		if ( null != m_prevEmit )
		{
			// With ANIM_SPEED 0.5, the previous drop waits 0.5 s, then shrinks back over 0.125 s
			// while moving to its slot over 0.5 s.
			float time = ANIM_SPEED;
			float timeScale = time * 0.25f;
			LeanTween.scale( m_prevEmit, this.m_prevEmitScale, timeScale ).setEase( LeanTweenType.easeOutCubic ).setDelay( ANIM_SPEED );
			LeanTween.move( m_prevEmit, m_prevLayoutPositionTarget, time ).setEase( LeanTweenType.easeOutExpo ).setDelay( ANIM_SPEED );

			m_prevEmit = null;
		}

		// emit drop, then handle response
		for (var i = 0; i < m_drops.generatedBlocks.Length; i++)
		{
			RectTransform rt = this.EmitDrop( autoScaleOut: isLastItem );

			var item = rt.GetComponent<UIChestRewardItem>();
			item.SetForBlockId( this.m_drops.generatedBlocks[i], this.m_drops.blockQuantity[i] );

			// When the delay is zero, only labels other than the plain ChestItem sound.
			if ( this.m_currDelayBetweenItems > 0.0f || item.audioLabel != ResourceManager.AudioLabel.ChestItem )
			{
				AudioManager.Play(item.audioLabel, 0f);
			}

			BlockIndex[] newBlockIdList = new BlockIndex[m_drops.generatedBlocks.Length - 1];
			int[] newQuantityList = new int[m_drops.blockQuantity.Length - 1];
			Array.Copy(m_drops.generatedBlocks, 1, newBlockIdList, 0, newBlockIdList.Length);
			Array.Copy(m_drops.blockQuantity, 1, newQuantityList, 0, newQuantityList.Length);
			m_drops.generatedBlocks = newBlockIdList;
			m_drops.blockQuantity = newQuantityList;

			yield break;
		}

		// Single-valued rewards are nulled after being shown, so the next call skips them.
		if ( null != m_drops.genPPScompanion )
		{
			RectTransform rt = this.EmitDrop( autoScaleOut: isLastItem );

			var item = rt.GetComponent<UIChestRewardItem>();
			item.SetCompanion( m_drops.genPPScompanion );

			if ( this.m_currDelayBetweenItems > 0.0f || item.audioLabel != ResourceManager.AudioLabel.ChestItem )
			{
				AudioManager.Play(item.audioLabel, 0f);
			}

			m_drops.genPPScompanion = null;
			yield break;
		}

		if ( null != m_drops.genSeasonalItem )
		{
			RectTransform rt = this.EmitDrop( autoScaleOut: isLastItem );

			var item = rt.GetComponent<UIChestRewardItem>();
			item.SetItem( m_drops.genSeasonalItem );

			if ( this.m_currDelayBetweenItems > 0.0f || item.audioLabel != ResourceManager.AudioLabel.ChestItem )
			{
				AudioManager.Play(item.audioLabel, 0f);
			}

			m_drops.genSeasonalItem = null;
			yield break;
		}

		if (m_drops.specificSeasonalGearDrops != null)
		{
			for (int i = 0; i < m_drops.specificSeasonalGearDrops.Length; i++)
			{
				var drop = m_drops.specificSeasonalGearDrops[i];

				RectTransform rt = this.EmitDrop( autoScaleOut: isLastItem );

				var item = rt.GetComponent<UIChestRewardItem>();
				// Each gear entry is shown as either an item or a treasure, chosen by isItem.
				if (drop.isItem)
				{
					SeasonalItem? seasonalItem = drop.itemEnum;
					item.SetItem(seasonalItem);
				}
				else
				{
					SeasonalTreasure? seasonalTreasure = drop.treasureEnum;
					item.SetSeasonTreasure(seasonalTreasure);
				}

				if (m_currDelayBetweenItems > 0.0f || item.audioLabel != ResourceManager.AudioLabel.ChestItem)
				{
					AudioManager.Play(item.audioLabel, 0f);
				}

				ChestSeasonalGearDropData[] newDropList = new ChestSeasonalGearDropData[m_drops.specificSeasonalGearDrops.Length - 1];
				Array.Copy(m_drops.specificSeasonalGearDrops, 1, newDropList, 0, newDropList.Length);
				m_drops.specificSeasonalGearDrops = newDropList;

				yield break;
			}
		}

		if ( null != m_drops.genChestTreasure )
		{
			RectTransform rt = this.EmitDrop( autoScaleOut: isLastItem );

			var item = rt.GetComponent<UIChestRewardItem>();
			item.SetTreasure( m_drops.genChestTreasure );

			if ( this.m_currDelayBetweenItems > 0.0f || item.audioLabel != ResourceManager.AudioLabel.ChestItem )
			{
				AudioManager.Play(item.audioLabel, 0f);
			}

			m_drops.genChestTreasure = null;
			yield break;
		}

		if ( null != m_drops.genSeasonalTreasure )
		{
			RectTransform rt = this.EmitDrop( autoScaleOut: isLastItem );

			var item = rt.GetComponent<UIChestRewardItem>();
			item.SetSeasonTreasure( m_drops.genSeasonalTreasure );

			if ( this.m_currDelayBetweenItems > 0.0f || item.audioLabel != ResourceManager.AudioLabel.ChestItem )
			{
				AudioManager.Play(item.audioLabel, 0f);
			}

			m_drops.genSeasonalTreasure = null;
			yield break;
		}

		if ( null != m_drops.genSeasonalSpecial )
		{
			RectTransform rt = this.EmitDrop( autoScaleOut: isLastItem );

			var item = rt.GetComponent<UIChestRewardItem>();
			item.SetSeasonalSpecial( m_drops.genSeasonalSpecial );

			if ( this.m_currDelayBetweenItems > 0.0f || item.audioLabel != ResourceManager.AudioLabel.ChestItem )
			{
				AudioManager.Play(item.audioLabel, 0f);
			}

			m_drops.genSeasonalSpecial = null;
			yield break;
		}

		if ( null != m_drops.genPickaxe )
		{
			// A pickaxe takes the stall path: it scales to 4.5x, sits half a height lower, fires
			// confetti and a rare sound, and blocks further taps for a while.
			RectTransform rt = this.EmitDrop( useStallTime: true, autoScaleOut: isLastItem );

			var item = rt.GetComponent<UIChestRewardItem>();
			item.SetPickaxe( m_drops.genPickaxe );

			if ( this.m_currDelayBetweenItems > 0.0f || item.audioLabel != ResourceManager.AudioLabel.ChestItem )
			{
				AudioManager.Play(item.audioLabel, 0f);
			}

			m_drops.genPickaxe = null;
			yield break;
		}

		if (m_drops.genArtifacts != null)
		{
			for (int i = 0; i < m_drops.genArtifacts.Length; i++)
			{
				RectTransform rt = this.EmitDrop( autoScaleOut: isLastItem );

				var item = rt.GetComponent<UIChestRewardItem>();
				item.SetArtifact(m_drops.genArtifacts[i]);

				if (m_currDelayBetweenItems > 0.0f || item.audioLabel != ResourceManager.AudioLabel.ChestItem)
				{
					AudioManager.Play(item.audioLabel, 0f);
				}

				ArtifactData[] newList = new ArtifactData[m_drops.genArtifacts.Length - 1];
				Array.Copy(m_drops.genArtifacts, 1, newList, 0, newList.Length);
				m_drops.genArtifacts = newList;

				yield break;
			}
		}

		// Bounded by the quantity array; generatedAbilities is read in parallel by the same index.
		for (var i = 0; i < m_drops.abilityQuantity.Length; i++)
		{
			// defs
			Ability ability = AbilityController.AbilityCollection[ m_drops.generatedAbilities[ i ] ];
			int qty         = m_drops.abilityQuantity[ i ];
			// A new ability is highlighted when its held quantity equals qty or qty + 1. For
			// example, qty 3 is highlighted when Quantity is 3 or 4. The highlight is passed as
			// useStallTime.
			bool highlight  = ability.IsNew && ( ability.Quantity == qty || ability.Quantity - 1 == qty );

			RectTransform rt = this.EmitDrop( highlight, isLastItem );

			var item = rt.GetComponent<UIChestRewardItem>();
			item.SetAbility( this.m_drops.generatedAbilities[i], qty );

			if ( this.m_currDelayBetweenItems > 0.0f || item.audioLabel != ResourceManager.AudioLabel.ChestItem )
			{
				AudioManager.Play(item.audioLabel, 0f);
			}

			AbilityType[] newAbilityIdList = new AbilityType[m_drops.generatedAbilities.Length - 1];
			int[] newQuantityList = new int[m_drops.abilityQuantity.Length - 1];
			Array.Copy(m_drops.generatedAbilities, 1, newAbilityIdList, 0, newAbilityIdList.Length);
			Array.Copy(m_drops.abilityQuantity, 1, newQuantityList, 0, newQuantityList.Length);
			m_drops.generatedAbilities = newAbilityIdList;
			m_drops.abilityQuantity = newQuantityList;

			yield break;
		}

		if (null != m_drops.runicDrop)
		{
			// flag already did modulo calc when generate
			int runicAmount = m_drops.runicDrop.Value;

			RectTransform rt = this.EmitDrop( autoScaleOut: isLastItem );

			var item = rt.GetComponent<UIChestRewardItem>();
			item.SetForBlockId( BlockIndex.Runic, runicAmount, true );

			if ( this.m_currDelayBetweenItems > 0.0f || item.audioLabel != ResourceManager.AudioLabel.ChestItem )
			{
				AudioManager.Play(item.audioLabel, 0f);
			}

			m_drops.runicDrop = null;
			yield break;
		}
	}

	/// <summary>
	/// Spawns a pooled item under canvasRoot and finds two local targets by briefly setting its
	/// world position and reading localPosition: the tween destination and its layout slot. It then
	/// places the item at the spawn point, invisible. It flies to the destination over ANIM_SPEED,
	/// fades in over half that, and scales 3x (4.5x for a stall) over 0.8 * animSpeed. For example,
	/// 0.5 gives 0.4 s, and a 1.5 stall gives 1.2 s.
	/// </summary>
	private RectTransform EmitDrop( bool useStallTime = false, bool autoScaleOut = false )
	{
		Transform dropTr = PoolController.Spawn( "3dChestDrop", this.chestItemPrefab.name, this.chestItemPrefab.name, this.canvasRoot );

		// need to convert item position (world) to canvas position (local).
		RectTransform rt = dropTr as RectTransform;
		CanvasGroup cg = rt.GetComponent<CanvasGroup>();
		rt.position = this.chestItemTweenDestination.position;

		// shift down by half the item height if using stall time
		Vector3 destPosition = rt.localPosition;
		if ( useStallTime )
		{
			destPosition.y -= ( rt.rect.height * 0.5f );
		}

		// fetch layout target position 
		Transform tr = layout.GetTransformForIndex( this.m_dropIndex );
		// Relies on a layout slot existing at m_dropIndex, which the dummies spawned in OpenChest
		// provide.
		rt.position = tr.position;
		Vector3 finalLayoutPos = rt.localPosition;

		// move back to spawn point for the lean tween
		rt.position = new Vector2(chestItemSpawnPointScreenSpace.x, chestItemSpawnPointScreenSpace.y);

		Vector3 startScale = rt.localScale;
		cg.alpha = 0.0f;

		float animSpeed = useStallTime ? this.ANIM_STALL_SPEED : this.ANIM_SPEED;

		LeanTween.move(rt, destPosition, ANIM_SPEED).setEase(LeanTweenType.easeInExpo);
		LeanTween.alphaCanvas(cg, 1f, ANIM_SPEED * 0.5f).setEase(LeanTweenType.easeInExpo);
		if ( autoScaleOut )
		{
			// The last drop has no later DoSpawnDrops call to settle it, so once scaled up it
			// schedules its own shrink and move into the slot.
			LeanTween.scale(rt, startScale * ( useStallTime ? 4.5f : 3.0f ), animSpeed * 0.8f ).setEase(LeanTweenType.easeInExpo).setOnComplete(
				() =>
					{
						float timeScale = animSpeed * 0.25f;
						LeanTween.scale( rt, startScale, timeScale ).setEase( LeanTweenType.easeOutCubic ).setDelay( ANIM_SPEED );
						LeanTween.move( rt, finalLayoutPos, animSpeed ).setEase( LeanTweenType.easeOutExpo ).setDelay( ANIM_SPEED );
					}
				);
		}
		else
		{
			LeanTween.scale(rt, startScale * ( useStallTime ? 4.5f : 3.0f ), animSpeed * 0.8f ).setEase(LeanTweenType.easeInExpo);
		}
		// Saved so the next DoSpawnDrops call can move this drop into its slot.
		this.m_prevEmit = rt;
		this.m_prevLayoutPositionTarget = finalLayoutPos;
		this.m_prevEmitScale = startScale;
		this.m_dropIndex += 1;

		// keep track of spawn
		this.m_spawnedPoolObjects.Add( dropTr );

		// support condition for "stall" time (i.e. pickaxe drop)
		if ( useStallTime )
		{
			AudioManager.Play( this.FindRareItemEffect, 0.5f );

			// confetti cannon
			GameObject confettiEffectPrefab = Resources.Load("Chests/Effects/Confetti_02") as GameObject;
			GameObject confettiEffect = Instantiate(confettiEffectPrefab);
			if (null != confettiEffect)
			{
				// SetParent keeps the world pose by default, so the prefab's local offset and
				// rotation are reapplied, now relative to the chest camera.
				Vector3 pos = confettiEffect.transform.localPosition;
				Quaternion rot = confettiEffect.transform.localRotation;
				confettiEffect.transform.SetParent(chestCamera.transform);
				confettiEffect.transform.localPosition = pos;
				confettiEffect.transform.localRotation = rot;
			}

			IsHighlightDrop = true;

			// Clears the highlight after ANIM_HIGHLIGHT_WAIT, which lets OpenChest spawn again.
			StartCoroutine(CoroutineUtility.SimpleTimer( ANIM_HIGHLIGHT_WAIT, () => { IsHighlightDrop = false; } ) );
		}

		return rt;
	}
}
