using UnityEngine;

/// <summary>
/// Part of the main scene (see MainScene): ResourceManager's root with its parts (the IMGUI layers,
/// the popup controller, the weather effects) bound into its statics, the camera's animation, the
/// screen fade, the text info modal and the ocean effect prefab. The main light is MainScene's.
/// </summary>
public static class ResourceScene
{
    public static void Build()
    {
        GameObject root = MainScene.Root("ResourceManager");
        root.AddComponent<ResourceManager>();
        Transform parts = root.transform;
        ResourceManager.PopupViewController = MainScene.Child(parts, "PopupViewController").AddComponent<PopupViewController>();
        ResourceManager.mainGUI = MainScene.Child(parts, "mainGUI").AddComponent<mainGUI>();
        ResourceManager.GUI_pointsHUD = MainScene.Child(parts, "GUI_pointsHUD").AddComponent<GUI_pointsHUD>();
        ResourceManager.inventoryPop = MainScene.Child(parts, "inventoryPop").AddComponent<InventoryPop>();
        ResourceManager.imagePulse = MainScene.Child(parts, "imagePulse").AddComponent<ImagePulse>();
        ResourceManager.particleSnowFall = MainScene.Child(parts, "particleSnowFall").AddComponent<ParticleSystem>();
        // The rain is off until a biome's effect turns it on.
        ResourceManager.rainEffects = new Renderer[] { MainScene.Child(parts, "rainEffects").AddComponent<Renderer>() };
        ResourceManager.rainEffects[0].enabled = false;
        ResourceManager.camAnimation = Camera.main.gameObject.AddComponent<CameraAnimation>();

        MainScene.Root("FadeGUI").AddComponent<FadeGUI>();
        MainScene.Screen<UITextInfoModal>(UITextInfoModal.PrefabScreenName, true);
        MainScene.Prefab("Prefabs/Biomes/OceanBiomeEffect");
    }
}
