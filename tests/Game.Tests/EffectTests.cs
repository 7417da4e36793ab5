/*
 * Checks the world's visual effects by running the game through GameRun. It covers each biome's
 * spawned BiomeEffect, the particles and transitions of a biome change, effects that depend on
 * quality, the two main lights and the ocelot's temporary crit bonus. Effect and Light look their
 * objects up again on every call, so each assert sees the current scene. Shadows runs twice on one
 * data path, the second launch checking the setting the first turned on. LowEndDevice then
 * launches on that same path with its operating system string set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The effects on the world's objects: two minutes in every biome, the biome change effects, each
/// biome's own effects, the lights and the low-end device setting, and the ocelot's crit boost.
/// </summary>
public class EffectTests
{
    private static GameObject Effect(Biomes p_biome)
    {
        // Builds the path from the enum name: Biomes.Desert gives
        // "Biomes/Desert/BiomeEffect(Clone)". GameObject.Find returns null when no active object
        // is at that path.
        return GameObject.Find("Biomes/" + p_biome + "/BiomeEffect(Clone)");
    }

    private static Light Light(string p_name)
    {
        // Returns the Light on the named child of the MasterLightScript object.
        return UnityEngine.Object.FindObjectOfType<MasterLightScript>().transform.Find(p_name).GetComponent<Light>();
    }

    [Fact]
    public void EveryBiomeRunsTwoMinutesWithoutErrors()
    {
        Start.Launch(typeof(EffectTests), nameof(EveryBiome), Start.NewDataPath());
    }

    private static void EveryBiome(string p_dataPath)
    {
        using (var run = new GameRun(p_dataPath))
        {
            run.Run(1f);
            // Visits every Biomes value in enum order, giving each 120 s of game time. Errors are
            // checked inside the loop, so a failure stops at the biome that raised it.
            foreach (Biomes biome in Enum.GetValues(typeof(Biomes)))
            {
                BiomeController.SetBiome(biome, true, true);
                run.Run(120f, 0.25f);
                Assert.Equal(biome, BiomeController.CurrentBiome.biomeLocation);
                Assert.NotNull(Effect(biome));
                Assert.Empty(run.Errors);
            }
            PlayerLoop.Quit();
            Assert.Empty(run.Errors);
        }
    }

    [Fact]
    public void TravelTintsTheChangeParticlesStopsWinterSnowAndTheMoonArrivesByUfo()
    {
        Start.Launch(typeof(EffectTests), nameof(Travel), Start.NewDataPath());
    }

    private static void Travel(string p_dataPath)
    {
        using (var run = new GameRun(p_dataPath))
        {
            run.Begin();
            // All biomes are unlocked so the map buttons can travel. The winter event, set to end
            // 30 days from now and applied by ProcessEvents, starts the snowfall in the Snow
            // biome.
            Array.Fill(GameData.biomesUnlocked, true);
            BiomeController.SetBiome(Biomes.Snow, false);
            GameData.specialEventList = "winter:" + DateTimeOffset.UtcNow.AddDays(30).ToUnixTimeSeconds();
            GameData.ProcessEvents();
            Assert.True(ResourceManager.particleSnowFall.isPlaying);

            // The change particles play in the biome's colour, then the transition shows its effect.
            psBiomeChange change = UnityEngine.Object.FindObjectOfType<psBiomeChange>();
            // 0.3 s after the Desert button, the change particles play in the asserted colour and
            // the snowfall has stopped. 0.5 s later the transition child's effect is active. 2 s
            // after that the biome is Desert and the transition child is destroyed.
            BiomeTests.ClickMapButton(Biomes.Desert);
            run.Run(0.3f);
            Assert.True(change.biomePS.isPlaying);
            Assert.Equal(new Color(0.87f, 0.87f, 0.4f, 1f), change.biomePS.main.startColor.color);
            Assert.False(ResourceManager.particleSnowFall.isPlaying);
            run.Run(0.5f);
            Assert.True(UnityEngine.Object.FindObjectOfType<BiomeEffectTransitionChild>().GameObjectEffect.activeSelf);
            run.Run(2f);
            Assert.Equal(Biomes.Desert, BiomeController.CurrentBiome.biomeLocation);
            Assert.Null(UnityEngine.Object.FindObjectOfType<BiomeEffectTransitionChild>());

            // The UFO rises, its beam bursts as the moon comes, then it is gone.
            BiomeTests.ClickMapButton(Biomes.Moon);
            // At 3.5 s the UFO is partway up, its local y between 0.1 and 1.59, and the biome is
            // still Desert. By 5 s the beam is on, the UFO is hidden and the biome is Moon. By 6 s
            // the moon effect is gone.
            run.Run(3.5f);
            MoonBiomeEffect moon = UnityEngine.Object.FindObjectOfType<MoonBiomeEffect>();
            Transform ufo = moon.transform.Find("UFO");
            Assert.InRange(ufo.localPosition.y, 0.1f, 1.59f);
            Assert.False(moon.transform.Find("Beam").gameObject.activeSelf);
            Assert.Equal(Biomes.Desert, BiomeController.CurrentBiome.biomeLocation);
            run.Run(1.5f);
            Assert.True(moon.transform.Find("Beam").gameObject.activeSelf);
            Assert.False(ufo.gameObject.activeSelf);
            Assert.Equal(Biomes.Moon, BiomeController.CurrentBiome.biomeLocation);
            run.Run(1f);
            Assert.Null(UnityEngine.Object.FindObjectOfType<MoonBiomeEffect>());
            Assert.Empty(run.Errors);
        }
    }

    [Fact]
    public void BiomesShowTheirParticlesByQualityTheirCausticsRainAndAsteroids()
    {
        Start.Launch(typeof(EffectTests), nameof(OwnEffects), Start.NewDataPath());
    }

    private static void OwnEffects(string p_dataPath)
    {
        using (var run = new GameRun(p_dataPath))
        {
            run.Run(1f);
            // The full particles play from medium quality up; low quality keeps them still.
            GameObject particles = Effect(Biomes.Plain).transform.Find("Particles").gameObject;
            // At the start, Plain shows its full particles playing and its LowEndParticles
            // inactive.
            Assert.True(particles.activeSelf && particles.GetComponent<ParticleSystem>().isPlaying);
            Assert.False(Effect(Biomes.Plain).transform.Find("LowEndParticles").gameObject.activeSelf);
            // Quality 0 is set before moving to the ocean, whose particles then do not play.
            GameData.SetGFXQualityLevel(0);
            BiomeController.SetBiome(Biomes.Ocean, false, true);
            run.Run(0.5f);
            Assert.False(Effect(Biomes.Ocean).transform.Find("Particles").GetComponent<ParticleSystem>().isPlaying);

            // The ocean's caustics run through their frames.
            Projector caustics = Effect(Biomes.Ocean).GetComponentInChildren<Projector>();
            HashSet<Texture> frames = new HashSet<Texture>();
            // Samples the projector's texture every 0.02 s for 20 steps, 0.4 s in all. Every frame
            // of AnimatedProjector must appear within that window, so the count of distinct
            // textures equals the frame count.
            for (int i = 0; i < 20; i++)
            {
                frames.Add(caustics.material.mainTexture);
                run.Run(0.02f, 0.02f);
            }
            Assert.Equal(caustics.GetComponent<AnimatedProjector>().frames.Length, frames.Count);

            // Rain falls among the aliens above low quality only, and stops on leaving.
            Renderer rain = ResourceManager.rainEffects[0];
            // The first rain renderer stays off in Plain, and in Aliens at quality 0. Raising
            // quality to 2 turns it on without running a frame, and leaving for Plain turns it off
            // again.
            Assert.False(rain.enabled);
            BiomeController.SetBiome(Biomes.Aliens, false, true);
            run.Run(0.5f);
            Assert.False(rain.enabled);
            GameData.SetGFXQualityLevel(2);
            Assert.True(rain.enabled);
            BiomeController.SetBiome(Biomes.Plain, false, true);
            run.Run(0.5f);
            Assert.False(rain.enabled);

            // On the moon the pickaxe's power calls down three asteroids; elsewhere it does not.
            BiomeController.SetBiome(Biomes.Moon, false, true);
            run.Run(0.5f);
            // Activating the pickaxe power on the moon must bring exactly three asteroids within
            // 2.5 s.
            PickaxePowerController.SetState(PickaxePowerController.PowerState.Active);
            run.Run(2.5f);
            Func<int> asteroids = () => UnityEngine.Object.FindObjectsOfType<MobGameObject>().Count(m => m.MobDataToUse.MobType == MobType.Asteroid);
            Assert.Equal(3, asteroids());
            run.Run(10f);
            // Ending the power and zeroing its cooldown lets it be activated again at once, this
            // time in Plain, where no asteroid may appear.
            PickaxePowerController.SetState(PickaxePowerController.PowerState.End);
            PickaxePowerController.SetCoolDown(0f);
            BiomeController.SetBiome(Biomes.Plain, false, true);
            run.Run(0.5f);
            PickaxePowerController.SetState(PickaxePowerController.PowerState.Active);
            run.Run(2.5f);
            Assert.Equal(0, asteroids());
            Assert.Empty(run.Errors);
        }
    }

    [Fact]
    public void ShadowsFollowTheSettingAndALowEndDeviceGetsTheLightAndLowEffects()
    {
        string dataPath = Start.NewDataPath();
        // The first launch turns shadows on, the second finds them kept, then LowEndDevice starts
        // on the same data path.
        Start.Launch(typeof(EffectTests), nameof(Shadows), dataPath, true);
        Start.Launch(typeof(EffectTests), nameof(Shadows), dataPath, false);
        Start.Launch(typeof(EffectTests), nameof(LowEndDevice), dataPath);
    }

    private static void Shadows(string p_dataPath, bool p_firstLaunch)
    {
        using (var run = new GameRun(p_dataPath))
        {
            run.Begin();
            // A new game has shadows off; the setting turns them on, and the next launch keeps them.
            Assert.Equal(!p_firstLaunch, Light("ShadowLight").enabled);
            Assert.Equal(p_firstLaunch, Light("NonShadowLight").enabled);
            // MainLight must be the very Light object that is enabled, not just one with the same
            // name.
            Assert.Same(Light(p_firstLaunch ? "NonShadowLight" : "ShadowLight"), ResourceManager.MainLight);
            if (p_firstLaunch)
            {
                // The ShadowsButton on page 1 of the social screen switches the lights and
                // MainLight at once, with no frame run between the press and the asserts.
                GameRun.Press(GameRun.Page<Transform>("SocialScreen", 1), "ShadowsButton");
                Assert.True(Light("ShadowLight").enabled);
                Assert.False(Light("NonShadowLight").enabled);
                Assert.Same(Light("ShadowLight"), ResourceManager.MainLight);
                PlayerLoop.Quit();
            }
            Assert.Empty(run.Errors);
        }
    }

    private static void LowEndDevice(string p_dataPath)
    {
        // Set before the GameRun is created, so the game sees this operating system string from
        // its start.
        SystemInfo.operatingSystem = "Android OS 4.4.4 / API-19";
        using (var run = new GameRun(p_dataPath))
        {
            run.Begin();
            // Only the shadow light, the lowest quality and the lighter particles.
            Assert.True(Light("ShadowLight").enabled);
            Assert.False(Light("NonShadowLight").enabled);
            // The device gets quality 0, and Desert then shows LowEndParticles while its full
            // Particles stay inactive.
            Assert.Equal(0, GameData.gfxQualitySetting);
            BiomeController.SetBiome(Biomes.Desert, false, true);
            run.Run(0.5f);
            Assert.True(Effect(Biomes.Desert).transform.Find("LowEndParticles").gameObject.activeSelf);
            Assert.False(Effect(Biomes.Desert).transform.Find("Particles").gameObject.activeSelf);

            // A biome change fades the screen in the biome's colour instead of its particles.
            BiomeTests.ClickMapButton(Biomes.Plain);
            // After 0.3 s the change particles are not playing and the fade image has the asserted
            // colour. 0.5 s later the transition child's effect stays inactive, and 2 s after that
            // the biome is Plain.
            run.Run(0.3f);
            psBiomeChange change = UnityEngine.Object.FindObjectOfType<psBiomeChange>();
            Assert.False(change.biomePS.isPlaying);
            Assert.Equal(new Color(0.08f, 0.5f, 0f), FadeGUI.Instance.FadeImage.color);
            run.Run(0.5f);
            Assert.False(UnityEngine.Object.FindObjectOfType<BiomeEffectTransitionChild>().GameObjectEffect.activeSelf);
            run.Run(2f);
            Assert.Equal(Biomes.Plain, BiomeController.CurrentBiome.biomeLocation);
            Assert.Empty(run.Errors);
        }
    }

    [Fact]
    public void APettedOcelotRaisesCritChanceForFifteenSeconds()
    {
        Start.Launch(typeof(EffectTests), nameof(Ocelot), Start.NewDataPath());
    }

    private static void Ocelot(string p_dataPath)
    {
        using (var run = new GameRun(p_dataPath))
        {
            run.Run(1f);
            // The crit chance before the ocelot, the baseline for both later asserts.
            float before = StatController.CalculatedStats[Stat.CriticalChance];
            MobControllerNew.SummonMob(MobType.Ocelot);
            run.Run(1f);
            // Tapping until the ocelot is gone must count one win and add exactly 50 to crit
            // chance. 15 s later crit chance is back at the baseline.
            BiomeTests.TapMobUntilGone(run);
            run.Run(0.1f);
            Assert.Equal(1, RecordsController.GetIntRecord(Record.MobOcelotWins));
            Assert.Equal(before + 50f, StatController.CalculatedStats[Stat.CriticalChance]);
            run.Run(15f);
            Assert.Equal(before, StatController.CalculatedStats[Stat.CriticalChance]);
            Assert.Empty(run.Errors);
        }
    }
}
