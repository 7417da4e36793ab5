/*
 * Toggles a legacy sparkle emitter each time GameData raises BlockMaterialUpdate. A rare current
 * block with a five-colour sparkle palette plays the gem sound and emits in those colours. Any
 * other block hides the renderer and stops emission.
 */
using UnityEngine;

public class psSparkle : MonoBehaviour {
    public AudioClip discoverGem;
    public ParticleAnimator pAnimator;
    public ParticleEmitter pEmitter;
    public ParticleRenderer pRenderer;

    // Use this for initialization
    void Start () {
        GameData.BlockMaterialUpdate += RefreshParticleSystem;
    }

    void OnDestroy () {
        GameData.BlockMaterialUpdate -= RefreshParticleSystem;
    }

    void RefreshParticleSystem ()
    {
        // A rare block with missing or not-five colours turns the emitter off, as a common block
        // does.
        if (GameData.loadSucceeded && BlockLevelManager.BlockDataDict[BiomeController.CurrentBiome.currentBlock.BlockType].isRareBlock)
        {
            BlockScriptableObject blockResource = BlockLevelManager.Instance.GetBlockResource(BiomeController.CurrentBiome.currentBlock.BlockType);
            if(blockResource.SparkleColors != null && blockResource.SparkleColors.Length == 5)
            {
                AudioManager.Play(discoverGem, 0f);
                pRenderer.enabled = true;
                pEmitter.emit = true;
                // The legacy ParticleAnimator's colorAnimation expects exactly five colours, which
                // is why the length check comes first.
                pAnimator.colorAnimation = blockResource.SparkleColors;
            }
            else
            {
                pEmitter.emit = false;
                pRenderer.enabled = false;
            }
        }
        else
        {
            pEmitter.emit = false;  
            pRenderer.enabled = false;
        }
    } 
}
