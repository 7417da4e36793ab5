/*
 * Singleton that drives the chest-opening particle systems as one group. SetBlockParticleSystems
 * puts block break meshes and materials on the renderers, one block per slot. adjustEmissionRate,
 * play, stop and clear each apply the same call to every system. Start must have filled the
 * renderer list before SetBlockParticleSystems runs, because that method indexes the list.
 */
using UnityEngine;
using System.Collections.Generic;

public class psChest : MonoBehaviour 
{
    public static psChest instance;
    public ParticleSystem[] ChestParticleSystems;
    public ParticleSystemRenderer[] ChestParticleRenderers;
    List<Renderer> ChestRenderers = new List<Renderer>();
    BlockScriptableObject tempBlockScriptableObject;
    private static psChest _instance = null;
    public static psChest Instance => _instance;

	void Awake()
	{
		if(_instance != null)
		{
			Destroy(gameObject); 
		}
		else
		{
			_instance = this;
		}
	}

	void Start()
    {
        for (int i = 0; i < ChestParticleSystems.Length; i++)
        {
            // Caches each slot's Renderer by index so SetBlockParticleSystems can set its shared
            // material.
            ChestRenderers.Add(ChestParticleRenderers[i].GetComponent<Renderer>());
        }
    }

    public void SetBlockParticleSystems(BlockIndex[] blockIndexs)
    {
        // Fills only as many slots as both arrays allow. With 5 blocks and 3 renderers, slots 0 to
        // 2 are filled and the extra blocks are ignored; with fewer blocks, the remaining slots
        // keep their previous mesh.
        int slotCount = Mathf.Min(blockIndexs.Length, ChestParticleRenderers.Length);
        for (int i = 0; i < slotCount; i++)
        {
            tempBlockScriptableObject = BlockLevelManager.Instance.GetBlockResource(blockIndexs[i]);
            // A block with no resource leaves its slot unchanged.
            if (null != tempBlockScriptableObject)
            {
                ChestParticleRenderers[i].mesh = tempBlockScriptableObject.BlockBreakMesh;
                // Only the first break material is used.
                ChestRenderers[i].sharedMaterial = tempBlockScriptableObject.BlockBreakMaterial[0];
            }
        }
    }

    public void adjustEmissionRate(ChestSize size)
    {
        // Silver chests emit 15 particles per second; every other size emits 5.
        if (size == ChestSize.silver)
        {
            emissionRate(15);
        }
        else
        {
            emissionRate(5);
        }
    }

    void emissionRate(int rate)
    {
        for (int i = 0; i < ChestParticleSystems.Length; i++)
        {
            ChestParticleSystems[i].emissionRate = rate;
        }
    }

    public void play()
    {
        for (int i = 0; i < ChestParticleSystems.Length; i++)
        {
            ChestParticleSystems[i].Play();
        }
    }

    public void stop()
    {
        for (int i = 0; i < ChestParticleSystems.Length; i++)
        {
            ChestParticleSystems[i].Stop();
        }
    }

    public void clear()
    {
        for (int i = 0; i < ChestParticleSystems.Length; i++)
        {
            ChestParticleSystems[i].Clear();
        }
    }
}
