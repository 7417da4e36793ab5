/*
 * Steps through a series of staged panels, each fading into the next, inside a root canvas that
 * fades in on Start. Each stage's click handler checks saved progress (legacy relic levels,
 * prestige level, the Haunted biome unlock and the ender pearl record) to pick the next stage or
 * close the screen. The final stage awards the ender pearls that Stage3Click computed.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System;

public class UIWelcomeToV3Modal : UIScreenManager.UIScreen
{
    public CanvasGroup RootCG;
    public CanvasGroup Stage1CG;
    public CanvasGroup Stage2CG;
    public CanvasGroup Stage3CG;
    public CanvasGroup Stage4CG;

    public TextMeshProUGUI pearlCount;
    public TextMeshProUGUI pearlMessage;

    private int pearlsToAward;


    private void Awake()
    {

        RootCG.alpha = 0;
    }

    private void Start()
    {
        LeanTween.alphaCanvas(RootCG, 1f, 1.0f);
    }

    public void Stage1Click()
    {
        //Has Legacy Relics
        for (int i = 0; i < GameData.legacyRelicLevels.Length; i++)
        {
            if (GameData.legacyRelicLevels[i] > 0)
            {
                StageCGTransition(Stage1CG, Stage2CG);
                return;
            }
        }

        //Is Late Game
        if (PrestigeController.Level > 0 || GameData.biomesUnlocked[(int)Biomes.Haunted])
        {
            StageCGTransition(Stage1CG, Stage3CG);
            return;
        }


        //Nothing
        KillScreen();
    }

    public void Stage2Click()
    {
        //Is Late Game
        if (PrestigeController.Level > 0 || GameData.biomesUnlocked[(int)Biomes.Haunted])
        {
            StageCGTransition(Stage2CG, Stage3CG);
            return;
        }
        KillScreen();

    }

    public void Stage3Click()
    {
        //Had Prestiges and never earned ender before
        if (PrestigeController.Level > 0 && RecordsController.GetIntRecord(Record.EnderPearlsEarned) == 0)
        {
            // The award is the prestige level capped at 15: level 4 gives 4 and level 22 gives 15.
            // The message placeholders receive the award and the full level.
            pearlsToAward = Math.Min(PrestigeController.Level, 15);
            pearlCount.text = pearlsToAward.ToString();
            pearlMessage.text = pearlMessage.text.Replace("{[NUM1]}", pearlsToAward.ToString()).Replace("{[NUM2]}", PrestigeController.Level.ToString());

            StageCGTransition(Stage3CG, Stage4CG);
            return;
        }
        KillScreen();
    }

    public void Stage4Click()
    {
        // Turning off the panel's interaction and zeroing pearlsToAward guard against the award
        // being given twice.
        Stage4CG.interactable = false;

        if(pearlsToAward > 0)
        {
            EnderPearls.Award(pearlsToAward);
            pearlsToAward = 0;
        }

        KillScreen();
    }

    void KillScreen()
    {
        LeanTween.alphaCanvas(RootCG, 0f, 0.5f);
        // RemoveSelf is invoked by name after 0.5 seconds, the same time the fade takes.
        Invoke("RemoveSelf", 0.5f);
    }

    void StageCGTransition(CanvasGroup fromCG, CanvasGroup toCG)
    {
        fromCG.interactable = false;
        fromCG.blocksRaycasts = false;
        LeanTween.alphaCanvas(fromCG, 0f, 0.5f);
        toCG.alpha = 0;
        toCG.gameObject.SetActive(true);

        // The incoming panel starts fading in 0.4 seconds into the outgoing 0.5-second fade, so
        // the two overlap briefly.
        LeanTween.alphaCanvas(toCG, 1f, 0.5f).setDelay(0.4f);
    }

}
