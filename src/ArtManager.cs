/*
 * Keeps one persistent instance that loads art assets from Resources into enum-keyed lookups and
 * spawns particle effects from them. Awake claims the static instance and creates the dictionaries
 * and the active-system list, so LoadAll has to run after Awake, and only once. Each spawn method
 * clones a loaded prefab and may swap its renderer material via GetMaterial. It then starts the
 * system and adds it to the active list, which FixedUpdate prunes, destroying each object once its
 * system has stopped.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ArtManager : MonoBehaviour
{
    /// <summary>
    /// Set by the first Awake and read through Instance, which returns null before that.
    /// </summary>
    private static ArtManager instance;

    private Dictionary<TileSet, Sprite[]> tileSetDictionary;
    private Dictionary<MaterialRef, Material> materialRefDictionary;
    private Dictionary<ParticleEffect, GameObject> particleSystemDictionary;

    private List<ParticleSystem> activeSystemList;

    public static ArtManager Instance
    {
        get { return instance; }
    }

    public void LoadAll()
    {
        // Load Sprite Sheets for Tilesets
        Sprite[] spriteSheet = Resources.LoadAll<Sprite>("Art/Tilesets");
        // Every sprite under Art/Tilesets goes into one array under Cave_Tileset; Add throws if
        // the key is already present, as on a second LoadAll.
        tileSetDictionary.Add(TileSet.Cave_Tileset, spriteSheet);

        var materials = Resources.LoadAll<Material>("Art/Materials").ToDictionary(t => t.name, t => t);

        foreach (var mat in materials)
        {
            // Each material's asset name must parse, ignoring case, to a MaterialRef member, or
            // Enum.Parse throws; ToDictionary above throws first if two materials share a name.
            materialRefDictionary.Add((MaterialRef)System.Enum.Parse(typeof(MaterialRef), mat.Key, true), mat.Value);
        }

        var particlePrefabs = Resources.LoadAll<GameObject>("Art/ParticleEffects").ToDictionary(t => t.name, t => t);

        foreach (var particleSys in particlePrefabs)
        {
            // The same rule holds for prefabs: each asset name must match a ParticleEffect member.
            particleSystemDictionary.Add((ParticleEffect)System.Enum.Parse(typeof(ParticleEffect), particleSys.Key, true), particleSys.Value);
        }
    }

    public void AttachParticleEffect(ParticleEffect effect, GameObject target, MaterialRef mat = MaterialRef.None)
    {
        // Parenting to the target makes the effect follow it; an effect that was never loaded
        // throws KeyNotFoundException here.
        var newObj = Instantiate(particleSystemDictionary[effect], target.transform);

        if(mat != MaterialRef.None)
        {
            newObj.GetComponent<ParticleSystemRenderer>().material = GetMaterial(mat);
        }
        newObj.GetComponent<ParticleSystem>().Play();
        // Registered so FixedUpdate can destroy the object once the system stops.
        activeSystemList.Add(newObj.GetComponent<ParticleSystem>());
    }

    public void StartCastingParticle(RuneType type)
    {
        // Only these five rune types have a cast effect, each attached to the player object from
        // GameManager; any other value spawns nothing.
        switch(type)
        {
            case RuneType.Isaz:
                AttachParticleEffect(ParticleEffect.Ice_Cast, GameManager.Instance.Player, MaterialRef.Ice_Cast_Particle);
                break;
            case RuneType.Sowilo:
                AttachParticleEffect(ParticleEffect.Fire_Cast, GameManager.Instance.Player, MaterialRef.Fire_Cast_Particle);
                break;
            case RuneType.Naudiz:
                AttachParticleEffect(ParticleEffect.Drain_Cast, GameManager.Instance.Player, MaterialRef.Drain_Cast_Particle);
                break;
            case RuneType.Hagalaz:
                AttachParticleEffect(ParticleEffect.Destruction_Cast, GameManager.Instance.Player, MaterialRef.Destruction_Cast_Particle);
                break;
            case RuneType.Algiz:
                AttachParticleEffect(ParticleEffect.Protection_Cast, GameManager.Instance.Player, MaterialRef.Protection_Cast_Particle);
                break;
        }
    }

    public void SetParticleEffect(ParticleEffect effect, Vector3 position, MaterialRef mat = MaterialRef.None)
    {
        // No parent is given, so the effect stays at the given world position.
        var newObj = Instantiate(particleSystemDictionary[effect]);

        newObj.transform.position = position;

        if (mat != MaterialRef.None)
        {
            newObj.GetComponent<ParticleSystemRenderer>().material = GetMaterial(mat);
        }

        newObj.GetComponent<ParticleSystem>().Play();
        activeSystemList.Add(newObj.GetComponent<ParticleSystem>());
    }

    public Material GetMaterial(MaterialRef material)
    {
        // FirstOrDefault on key-value pairs yields a default pair whose Value is null, so an
        // unloaded MaterialRef returns null instead of throwing.
        return materialRefDictionary.Where(x => x.Key == material).FirstOrDefault().Value;
    }

    private void Awake()
    {
        // The first instance becomes the singleton; a later one destroys itself.
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
            return;
        }

        DontDestroyOnLoad(this.gameObject);

        tileSetDictionary = new Dictionary<TileSet, Sprite[]>();
        materialRefDictionary = new Dictionary<MaterialRef, Material>();
        particleSystemDictionary = new Dictionary<ParticleEffect, GameObject>();

        activeSystemList = new List<ParticleSystem>();
    }

    private void FixedUpdate()
    {
        if(activeSystemList.Count > 0)
        {
            // Destroyed objects compare equal to null under Unity's overloaded equality, so
            // entries destroyed elsewhere are dropped before isStopped is read on them.
            List<ParticleSystem> systemsToRemove = activeSystemList.Where(x => x == null).ToList();

            for (int i = activeSystemList.Count - 1; i >= 0; i--)
            {
                if (systemsToRemove.Contains(activeSystemList[i]))
                {
                    activeSystemList.RemoveAt(i);
                }
            }

            systemsToRemove.Clear();

            // A stopped system is taken out of the list and its whole object destroyed; a system
            // that keeps playing stays listed until it stops or is destroyed elsewhere.
            systemsToRemove = activeSystemList.Where(x => x.isStopped).ToList();

            foreach(var system in systemsToRemove)
            {
                activeSystemList.Remove(system);
                Destroy(system.gameObject);
            }
        }
    }

    private void OnDestroy()
    {
        activeSystemList.Clear();
    }
}
