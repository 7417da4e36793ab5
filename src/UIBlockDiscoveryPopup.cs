/*
 * Lets the player pick one block from a set. Show plays the popup's intro animation, clears the
 * finished flag and creates the "UIBlockDiscover" pool; SetupBlocks then spawns a hidden widget
 * per block from that pool and reveals them all with confetti after showButtonsDelay. The first
 * SelectBlock hands the choice to parentAbility, plays every widget's outro, and starts the exit
 * animation 0.5 s later; when it finishes, the popup removes itself.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class UIBlockDiscoveryPopup : UIScreenManager.UIScreen {

	public LayoutGroup layout;
	public GameObject blockSpawnPrototype;

	public float showButtonsDelay = 0.7f;

	public BlockDiscoveryAbility parentAbility;

	public UIPopupAnimation popupAnimation;

	public GameObject ConfettiEffect;
	public AudioClip UIRollOutEffect;

	List<UIBlockDiscoveryWidget> m_widgets = new List<UIBlockDiscoveryWidget>();

	/// <summary>
	/// Set on the first selection so later widget clicks are ignored; Show resets it.
	/// </summary>
	bool m_finished;
	public override void Show()
	{
		base.Show();

		popupAnimation.animationDirectionUP = false;
		popupAnimation.DoAnimation();

		m_finished = false;

		M8.PoolController.CreatePool("UIBlockDiscover").AddType(blockSpawnPrototype.transform, 5, 5, null);
	}

	public void SetupBlocks( List<BlockIndex> blocks ){
		for( int i = 0; i < blocks.Count; i++ ){
			// Relies on the pool that Show creates, so Show must run before this.
			Transform t = M8.PoolController.Spawn("UIBlockDiscover", blockSpawnPrototype.name, blockSpawnPrototype.name, layout.transform);
			
			UIBlockDiscoveryWidget w = t.GetComponent<UIBlockDiscoveryWidget>();

			if (null != w) {
				w.SetBlockToDiscover(blocks[i]);

				w.parentPopup = this;
				w.Hide();

				m_widgets.Add(w);
			}
		}

		AudioManager.Play(UIRollOutEffect);

		StartCoroutine(CoroutineUtility.SimpleTimer(showButtonsDelay, ShowWidgets));
	}

	public void SelectBlock( BlockIndex index ){
		if( !m_finished ){
			parentAbility.StartEffectForBlock( index );

			// The handler unsubscribes itself on finish, so it fires only for this exit animation.
			popupAnimation.OnAnimFinish += OnExitAnimationFinish;
			popupAnimation.animationDirectionUP = true;
			
			for(int i = 0; i < m_widgets.Count; i++)
				m_widgets[i].OutroAnimation();

			m_finished = true;
			StartCoroutine( CoroutineUtility.SimpleTimer( 0.5f, popupAnimation.DoAnimation ) );
		}
	}



	void OnExitAnimationFinish(){
		popupAnimation.OnAnimFinish -= OnExitAnimationFinish;

		RemoveSelf();
	}

	void ShowWidgets(){
		for(int i = 0; i < m_widgets.Count; i++)
			m_widgets[i].Show();

		GameObject.Instantiate(ConfettiEffect);
	}
}
