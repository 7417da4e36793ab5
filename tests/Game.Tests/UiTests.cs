/*
 * Checks four HUD and screen behaviours by launching each scenario through Start.Launch with a
 * fresh data path, then stepping a GameRun through timed intervals and asserting on the UI between
 * steps. Each scenario changes screen size, ability state, a group's open state or chest state to
 * set off the layout or animation. Each one disposes its run through using and ends by asserting
 * that the run logged no errors.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The layout and animation scripts on the HUD and the screens: the tab bar on turning the phone,
/// the discovery choices' fade, the inventory groups' arrows and the chest slots' intro.
/// </summary>
public class UiTests
{
    [Fact]
    public void TheTabBarMovesWhenThePhoneTurns()
    {
        // The Fact holds no assertions itself; it names Turn so the scenario runs with its own
        // data path.
        Start.Launch(typeof(UiTests), nameof(Turn), Start.NewDataPath());
    }

    private static void Turn(string p_dataPath)
    {
        using (var run = new GameRun(p_dataPath))
        {
            run.Run(1f);
            RectTransform bar = (RectTransform)UIHUDController.Instance.transform.Find("ButtonBar");
            // In portrait the bar spans the full width and the bottom tenth of the screen.
            Assert.Equal(new Vector2(0f, 0f), bar.anchorMin);
            Assert.Equal(new Vector2(1f, 0.1f), bar.anchorMax);

            // A size wider than tall must move the bar's left anchor to mid-screen within half a
            // second, with the bar still active.
            Screen.width = 1920;
            Screen.height = 1080;
            run.Run(0.5f);
            Assert.Equal(new Vector2(0.5f, 0f), bar.anchorMin);
            Assert.True(bar.gameObject.activeSelf);

            // Turning back to portrait must bring the left anchor back to zero.
            Screen.width = 1080;
            Screen.height = 1920;
            run.Run(0.5f);
            Assert.Equal(new Vector2(0f, 0f), bar.anchorMin);
            Assert.Empty(run.Errors);
        }
    }

    [Fact]
    public void TheDiscoveryChoicesFadeInAndOutAgainWhenOneIsPicked()
    {
        Start.Launch(typeof(UiTests), nameof(DiscoveryFade), Start.NewDataPath());
    }

    private static void DiscoveryFade(string p_dataPath)
    {
        using (var run = new GameRun(p_dataPath))
        {
            run.Run(1f);
            AbilityController.UnlockAbility(AbilityType.BlockDiscovery);
            AbilityController.EquipAbility(AbilityType.BlockDiscovery, AbilityType.None);
            // Block Discovery is unlocked and equipped first so that pressing the first ability
            // button opens the discovery popup.
            GameRun.Press(UIAbilityScreen.Instance.abilitybuttons[0].GetComponent<Button>());
            run.Run(0.5f);
            UIBlockDiscoveryWidget choice = UIScreenManager.Instance.GetScreenComponent<UIBlockDiscoveryPopup>().GetComponentsInChildren<UIBlockDiscoveryWidget>().First();
            Graphic view = choice.tweenColors[0].targetGraphic;
            // Half a second in, the first choice is still fully transparent, and one second later
            // it must be opaque.
            Assert.Equal(0f, view.color.a);
            run.Run(1f);
            Assert.Equal(1f, view.color.a);

            // Picking a choice must fade it back to zero alpha within 0.4 seconds.
            choice.OnSelectBlockDiscovery();
            run.Run(0.4f);
            Assert.Equal(0f, view.color.a);
            Assert.Empty(run.Errors);
        }
    }

    [Fact]
    public void AnInventoryGroupsArrowTurnsDownWhileItIsOpen()
    {
        Start.Launch(typeof(UiTests), nameof(GroupArrow), Start.NewDataPath());
    }

    private static void GroupArrow(string p_dataPath)
    {
        using (var run = new GameRun(p_dataPath))
        {
            run.Begin();
            UIBlockBiomeGroup plain = GameRun.Page<UIBlockInventoryTab>("InventoryMenu", 0).biomeGroups[(int)Biomes.Plain];
            run.Run(0.5f);
            Transform arrow = plain.mainButton.transform.Find("Arrow");
            // Angles are compared to two decimal places, and a closed group's arrow sits at zero.
            Assert.Equal(0f, arrow.localEulerAngles.z, 2);
            GameRun.Press(plain.mainButton);
            run.Run(0.5f);
            // Unity reports euler angles from 0 to 360, so an open group's quarter turn down reads
            // 270 rather than -90.
            Assert.Equal(270f, arrow.localEulerAngles.z, 2);
            GameRun.Press(plain.mainButton);
            run.Run(0.5f);
            // The modulo lets a closed arrow pass whether it reads 0 or 360.
            Assert.Equal(0f, arrow.localEulerAngles.z % 360f, 2);
            Assert.Empty(run.Errors);
        }
    }

    [Fact]
    public void AChestSlotPlaysItsIntroWhenAChestArrives()
    {
        Start.Launch(typeof(UiTests), nameof(ChestIntro), Start.NewDataPath());
    }

    private static void ChestIntro(string p_dataPath)
    {
        using (var run = new GameRun(p_dataPath))
        {
            run.Begin();
            UIChestWidget slot = GameRun.Page<UIChestStoreTab>("ChestScreen", 0).chestWidgets[0];
            run.Run(0.5f);
            Animation intro = slot.playIntroAnimComponent.targetAnimation;
            Assert.False(intro.isPlaying);
            // An iron chest must be accepted, and its slot's ChestWidgetIntro must start within
            // 0.1 seconds and finish within the next second.
            Assert.True(ChestController.instance.TryAddChest(ChestSize.iron));
            run.Run(0.1f);
            Assert.True(intro.IsPlaying("ChestWidgetIntro"));
            run.Run(1f);
            Assert.False(intro.isPlaying);
            Assert.Empty(run.Errors);
        }
    }
}
