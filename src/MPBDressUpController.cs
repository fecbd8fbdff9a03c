/*
 * Owns the dressed-up brainling character. Start waits for the CharacterGenerator, then loads a
 * saved clothing configuration or makes a random one from the base rig. It mirrors the equipped
 * parts into the inventory and subscribes to clothing, preview, restore and interaction
 * broadcasts. Clothing changes run through ChangeElement, which updates and saves the
 * configuration and clears usingLatestConfig; Update then rebuilds or regenerates the character
 * once the generator reports ConfigReady. Previews record the replaced parts in LastClothing until
 * RestoreClothing puts them back, and interactions push the shared Dirtyness value into the skin
 * shader.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;

public class MPBDressUpController : MonoBehaviour 
{
    const float fadeLength = .6f;
    const int typeWidth = 80;
    const int buttonWidth = 20;
    const string prefName = "Character Generator Demo Pref";
    
    public CharacterGenerator generator = null; 
    GameObject character = null;
    /// <summary>
    /// False means the generator configuration has changed since the last build; Update sets it
    /// true when it picks up the change.
    /// </summary>
    bool usingLatestConfig = false;
    /// <summary>
    /// When true, Update destroys the old character object and generates a new one instead of
    /// regenerating it in place.
    /// </summary>
    bool newCharacterRequested = true;
    /// <summary>
    /// Skin setup after generation runs only while this is still true, which means only for the
    /// first character.
    /// </summary>
    bool firstCharacter = true;
    string nonLoopingAnimationToPlay = null;
    bool testFlag = true;
    
    /// <summary>
    /// Socket category mapped to the part id that was on it before a preview; RestoreClothing reads
    /// and clears it.
    /// </summary>
    public Dictionary<string, string> LastClothing;
    
    GameObject ChangeParticleSystem;
    
    RuntimeAnimatorController m_AnimatorController;
    
    NUItemDatabase ItemDBInstance;
    NUItemInventory ItemInventory;
    

    /// <summary>
    /// Maps clothing categories to bone object names, used to place the preview sparkle. A
    /// previewed category missing here makes the indexer throw KeyNotFoundException.
    /// </summary>
    Dictionary<string, string> socketMapper;
    private static Dictionary<string,int> eq;
    private static Dictionary<string,int> er;
    private static Dictionary<string,int> et;
    void Awake()
    {
        ItemDBInstance = NUSingleton<NUItemDatabase>.Instance;
        ItemInventory = NUSingleton<NUItemInventory>.Instance;
        // The controller survives scene loads, and Update does the same for the character it
        // parents.
        DontDestroyOnLoad(this.gameObject);
        LastClothing = new Dictionary<string, string>();
        socketMapper = new Dictionary<string, string>();
        socketMapper["hat"] = "headend";
        socketMapper["glasses"] = "l_eye";
        socketMapper["mouth"] = "middleupperlip";
        socketMapper["belt"] = "hips";
        socketMapper["pants"] = "hips";
        socketMapper["jacket"] = "chestspine";
        socketMapper["lfoot"] = "l_toeball";
        socketMapper["rfoot"] = "r_toeball";
        socketMapper["lhand"] = "l_wrist";
        socketMapper["rhand"] = "r_wrist";
    }
    
    IEnumerator Start()
    {
        // yield return 0 waits one frame between checks, so Start idles until the generator is
        // usable.
        while(!CharacterGenerator.ReadyToUse)
        {
            yield return 0;
        }
        
        // The file name must match the one passed to CreateFromPersistantStore below, or a saved
        // file is found but a different one is read.
        string dataPath = Application.persistentDataPath + "/MPBClothingConfigurationData.json";
        bool haveDataToLoad = System.IO.File.Exists(dataPath);
        
        // If you have previous data then load it otherwise create new from brainling base config
        if (haveDataToLoad) 
        {
            generator = CharacterGenerator.CreateFromPersistantStore("MPBClothingConfigurationData.json");
        } 
        else 
        {
            generator = CharacterGenerator.CreateWithRandomConfig("brainling_rigtest01");
        }       
        
        // Needs generator's currentConfiguration, so it runs only after one of the two branches
        // has created the generator.
        PopulateCharacterElements();  
        
        
        // Listeners are added only after generator exists, so the handlers below can use it
        // without a null check.
        NUBroadcastMessenger<MPBEmotionalResponceState>.AddListener("AvatarEmotionalStateUpdate", AvatarEStateUpdate);
        NUBroadcastMessenger<MPBAvatarState>.AddListener("AvatarPropertiesStateUpdate", AvatarPStateUpdate);
        NUBroadcastMessenger<string, string>.AddListener("ChangeClothing", EquipItems);
        NUBroadcastMessenger<string>.AddListener("CharacterInteraction", InteractWithCharacterHDLR);
        NUBroadcastMessenger<string, string>.AddListener("button_clicked", RemoveClothing);
        NUBroadcastMessenger<NUItem>.AddListener("PreviewClothing", EquipPreviewClothing);
        NUBroadcastMessenger.AddListener("RestoreClothing", RestoreClothing);
    }

    public void EquipItems(string category, string part)
    {
        ChangeElement(category, part, 0, true, null);
        // Invoke delays the unload of character elements by one second after the change.
        Invoke("CharacterElementUnload", 1f);
    }

    public void CharacterElementUnload()
    {
        generator.UnloadCharacterElements();
    }
    /// <summary>
    /// Saves the current configuration to "MBPPreview.json", then treats each attribute other than
    /// "lifetime" as socket to part id. A part is swapped only when the socket's equipped name does
    /// not already contain that id.
    /// </summary>
    public void EquipPreviewClothing(NUItem item)
    {
        generator.SaveConfigurationToPersistantStore("MBPPreview.json");
        foreach (var attribute in item.attributes)
        {
            if (attribute.Key != "lifetime")
            {
                if (!generator.GetSocketEquipped(attribute.Key).Contains(attribute.Value))
                {
                    string oldClothingType = generator.GetSocketEquipped(attribute.Key);
                    generator.SetSocketRetain(attribute.Key, false);
                    // The previous part id is the third underscore-separated piece; for a name
                    // like "hat_socket_fedora01" that is "fedora01". A name with fewer than three
                    // pieces throws IndexOutOfRangeException.
                    string[] perviousItem = oldClothingType.Split('_');
                    // A socket previewed again before RestoreClothing keeps the part saved first.
                    if (!LastClothing.ContainsKey(attribute.Key))
                    {
                        LastClothing.Add(attribute.Key, perviousItem[2]);
                    }
                    ChangeElement(attribute.Key, attribute.Value, 0, true, null);
                    // GameObject.Find returns null when the bone is missing, and reading transform
                    // from it then throws.
                    Transform socket = GameObject.Find(socketMapper[attribute.Key]).transform;
                    GameObject efx = (GameObject)Instantiate(Resources.Load("item_highlight_stars"));
                    Destroy(efx, 1.5f);
                    // The effect is placed at the socket's world position and then shifted 3 units
                    // along negative z.
                    efx.transform.localPosition = Vector3.zero;
                    efx.transform.position = socket.position;
                    Vector3 newPos = new Vector3(0,0,-3f);
                    efx.transform.position = efx.transform.position + newPos;
                }
            }
        }
    }

    /// <summary>
    /// Re-enables retain and re-applies each saved part, then unloads elements and clears the
    /// record so the next preview saves fresh originals.
    /// </summary>
    public void RestoreClothing()
    {
        foreach (var attribute in LastClothing)
        {
            generator.SetSocketRetain(attribute.Key, true);
            ChangeElement(attribute.Key, attribute.Value, 0, true, null);

        }
        generator.UnloadCharacterElements();
        LastClothing.Clear();
    }
    
    public void RemoveClothing(string action, string part)
    {
        // Only the "remove_clothing" action is handled; gloves and shoes reset both side sockets.
        // An unknown part changes nothing but still schedules the unload.
        if(action == "remove_clothing")
        {
            switch(part)
            {
                case "hat":
                    ChangeElement("hat", "default", 0, true, null);
                    break;
                case "glasses":
                    ChangeElement("glasses", "default", 0, true, null);
                    break;
                case "mouth":
                    ChangeElement("mouth", "default", 0, true, null);
                    break;
                case "belt":
                    ChangeElement("belt", "default", 0, true, null);
                    break;
                case "jacket":       
                    ChangeElement("jacket", "default", 0, true, null);
                    break;            
                case "pants":
                    ChangeElement("pants", "default", 0, true, null);
                    break;
                case "gloves":
                    ChangeElement("lhand", "default", 0, true, null);
                    ChangeElement("rhand", "default", 0, true, null);
                    break;
                case "shoes":
                    ChangeElement("lfoot", "default", 0, true, null);
                    ChangeElement("rfoot", "default", 0, true, null);
                    break;
                default:
                    break;
            }
            Invoke("CharacterElementUnload", 1f);
        }
    }
    
    /// <summary>
    /// Cleaning lowers Dirtyness by 0.05 and a poke raises it by 0.02, and the result is clamped to
    /// the range 0.1 to 0.45. For example, 0.12 cleaned becomes 0.07 and is raised to 0.1, while
    /// 0.44 poked becomes 0.46 and is cut to 0.45.
    /// </summary>
    public void InteractWithCharacterHDLR(string type)
    {
        double oldstate = NUSingletonMonoBehaviour<MPBLifecycleManager>.Instance.Dirtyness;

        if (type == "CleanLeft" || type == "CleanRight")
        {
            NUSingletonMonoBehaviour<MPBLifecycleManager>.Instance.Dirtyness -= 0.05f;
            Debug.Log("Changing - Shader");

        }
        else if (type == "Poke")
        {
            NUSingletonMonoBehaviour<MPBLifecycleManager>.Instance.Dirtyness += 0.02f;
            Debug.Log("Changing + Shader");
        }

        if (NUSingletonMonoBehaviour<MPBLifecycleManager>.Instance.Dirtyness < 0.1f)
        {
            NUSingletonMonoBehaviour<MPBLifecycleManager>.Instance.Dirtyness = 0.1f;
        }

        // The tutorial check comes before the upper clamp, so it sees the raw value; any value
        // above 0.3 sends the event, even on repeated interactions.
        if (NUSingletonMonoBehaviour<MPBTutorialManager>.Instance.IsTutorialActive())
        {
            if (NUSingletonMonoBehaviour<MPBLifecycleManager>.Instance.Dirtyness > 0.3f)
            {
                NUBroadcastMessenger<string>.Broadcast("TutorialEvent", "BrainlingMadeDirty");
            }
        }

        if (NUSingletonMonoBehaviour<MPBLifecycleManager>.Instance.Dirtyness > 0.45f)
        {
            NUSingletonMonoBehaviour<MPBLifecycleManager>.Instance.Dirtyness = 0.45f;
        }

        float Smoothing = UnityEngine.Random.Range(0f, .15f);

        // Materials is read on the current skin renderer, and every material on it receives the
        // same dirt, blending and thickness values.
        foreach (Material faceMaterial in generator.currentSkinRenederer.materials)
        {
            faceMaterial.SetFloat("_Dirt", (float)NUSingletonMonoBehaviour<MPBLifecycleManager>.Instance.Dirtyness);
            faceMaterial.SetFloat("_Blending", 0.1f);
            // Thickness drops as health rises; for example, health 0.05 gives 0.15 - 0.05 = 0.1.
            faceMaterial.SetFloat("_Thickness", .15f - NUSingletonMonoBehaviour<MPBLifecycleManager>.Instance.GetMPBAvatarState().health);
        }
    }
    
    void AvatarEStateUpdate( MPBEmotionalResponceState state )
    {
        foreach( string emotion in state.PrioritizedEmotions.Keys )
        {
        }
    }
    
    void AvatarPStateUpdate( MPBAvatarState state )
    {
    }
    
    /// <summary>
    /// Three early exits leave the character as it is: no generator yet, no pending change, or the
    /// generator configuration not ready. Otherwise it marks the change as consumed before
    /// building.
    /// </summary>
    void Update()
    {       
        if(generator == null)
        {
            return;
        }
        
        if(usingLatestConfig)
        {
            return;
        }
        
        if(!generator.ConfigReady)
        {
            return;    
        }
        
        usingLatestConfig = true;
        
        if(newCharacterRequested)
        {            
            DestroyImmediate(character); 
            
            character = generator.Generate();
            
            DontDestroyOnLoad(character);

            Animator anim = character.GetComponent<Animator>();

            // Adds BrainlingCharacterManager by type name to each newly generated character.
            character.AddComponent("BrainlingCharacterManager");
            
            RuntimeAnimatorController m_AnimatorController = (RuntimeAnimatorController)Resources.Load("BrainlingController");
            anim.runtimeAnimatorController = m_AnimatorController;

            // The character is parented before the socket-hiding pass below, so its socket meshes
            // fall inside the searched hierarchy.
            character.transform.parent=this.gameObject.transform;
            // Fixed placement under this object, turned 180 degrees about y.
            character.transform.localPosition = new Vector3(4.07f, -3.56f, -0.61f);
            character.transform.localEulerAngles = new Vector3(0f, 180f, 0f);

            // Disables mesh renderers on every transform under this object whose name contains
            // "_socket_".
            HideMeshRendererChildrenRecursive("_socket_", gameObject.transform);
            newCharacterRequested = false;

            // Later new characters return here and skip the skin setup and the UpdateFixMaterials
            // call below.
            if(firstCharacter == false)
            {
                return;
            }
            firstCharacter = false;
            
            SkinnedMeshRenderer skin = character.GetComponent<SkinnedMeshRenderer>();
            skin.updateWhenOffscreen = true;
            FixMaterials();
        }
        else
        {
            // Existing character regenerated in place from the updated configuration.
            character = generator.Generate(character);          
        }
        // Runs after every rebuild or regeneration, except the early return above for non-first
        // new characters.
        UpdateFixMaterials();
    }

    public IEnumerator CleanUpAssets()
    {
        AsyncOperation asyncClnAssets = Resources.UnloadUnusedAssets();
        yield return asyncClnAssets;
    }
    
    /// <summary>
    /// Visits the whole subtree; a matching transform without a MeshRenderer makes the enabled
    /// assignment throw. No branch returns a non-null value, so the loop never stops early.
    /// </summary>
    Transform HideMeshRendererChildrenRecursive(string containsStringInName, Transform t)
    {        
        if(t.name.Contains(containsStringInName))
        {
            MeshRenderer meshRenderer = t.GetComponent<MeshRenderer>();
            meshRenderer.enabled = false;
        }
        
        foreach(Transform childT in t)
        {
            Transform rt = HideMeshRendererChildrenRecursive(containsStringInName, childT);
            if(rt != null) return rt;
        }
        
        return null;
    }
    
    /// <summary>
    /// Animation values play their clip and return early. Any other value applies the matching part
    /// change, then plays "twirl" and respawns the change particles, even when the value matches no
    /// case.
    /// </summary>
    void OnSelectionChange(string val)
    {
        // Set character animation
        if(character)
        {

            if(val == "Animation_Cheer")
            {
                character.GetComponent<Animator>().Play("cheer");
                return;
            }
            if(val == "Animation_Wave")
            {
                character.GetComponent<Animator>().Play("wave");
                return;
            }
            if(val == "Animation_Idle")
            {
                character.GetComponent<Animator>().Play("idle");
                return;
            }
            
            switch(val) {
            case "Belt_None":
                ChangeElement("belt", "default", 0, true, null);
                break;
            case "Belt_JetPack":
                ChangeElement("belt", "jetpack01", 0, true, null);
                break;
            case "Coat_None":
                ChangeElement("coat", "default", 0, true, null);
                break;
            case "Coat_Lab":
                ChangeElement("coat", "labcoat01", 0, true, null);
                break;
            case "Glasses_None":
                ChangeElement("eyecover", "default", 0, true, null);
                break;
            case "Glasses_Lab":
                ChangeElement("eyecover", "goggles01", 0, true, null);
                break;
            case "Gloves_None":
                ChangeElement("lhand", "default", 0, true, null);
                ChangeElement("rhand", "default", 0, true, null);
                break;
            case "Gloves_Lab":
                ChangeElement("lhand", "labglove01", 0, true, null);
                ChangeElement("rhand", "labglove01", 0, true, null);
                break;
            case "Hat_None":
                ChangeElement("hat", "default", 0, true, null);
                break;
            case "Hat_Fedora":
                ChangeElement("hat", "fedora01", 0, true, null);
                break;
            case "Hat_Chef":
                ChangeElement("hat", "cookshat01", 0, true, null);
                break;
            case "Hat_Cap":
                ChangeElement("hat", "cap02", 0, true, null);
                break;
            case "Hat_Wig":
                {
                    ChangeElement("hat", "wig01", 0, true, null);
                    foreach (var item in ItemDBInstance.GetItemsByCategory("food"))
                    {
                        Debug.Log(":::)))) Item In DB: " + item.id + " ((((:::");
                    }
                    break;
                }
            case "Pants_None":
                ChangeElement("pants", "default", 0, true, null);
                break;
            case "Pants_Short":
                ChangeElement("pants", "shorts01", 0, true, null);
                break;
            case "Shoes_None":
                ChangeElement("lfoot", "default", 0, true, null);
                ChangeElement("rfoot", "default", 0, true, null);
                break;
            case "Shoes_Yellow":
                ChangeElement("lfoot", "shoe01", 0, true, null);
                ChangeElement("rfoot", "shoe01", 0, true, null);
                break;
            }

            character.GetComponent<Animator>().Play("twirl");            

            if(ChangeParticleSystem)
            {
                // The previous particle object is destroyed first, so at most one exists at a
                // time.
                Destroy(ChangeParticleSystem);
            }
               ChangeParticleSystem = Instantiate(Resources.Load("particles_change")) as GameObject;
        }
    }
    
    void OnGUI()
    {
    }

    void AddPart(string category, string part, string displayName, string anim)
    {

    }

    void ChangeCharacter(bool next)
    {
        // Setting both flags makes the next ready Update destroy and rebuild the character object.
        generator.ChangeCharacter(next);
        usingLatestConfig = false;      
        newCharacterRequested = true;
    }

    /// <summary>
    /// For each category, the lowercased element name is split on "_socket_" and the second piece
    /// is stored as the equipped item id. For example, "Hat_socket_Fedora01" gives "fedora01". A
    /// name without "_socket_" throws IndexOutOfRangeException.
    /// </summary>
    public void PopulateCharacterElements()
    {
        foreach (string category in generator.currentConfiguration.Keys) 
        {
            string[] finalItem = generator.currentConfiguration[category].name.ToLower().Split(new string[] { "_socket_" }, StringSplitOptions.None);
            string finalItemId = finalItem[1];
            NUSingleton<NUItemInventory>.Instance.equipedSlotsSimple[category] = finalItemId;
        }
    }

    /// <summary>
    /// Applies the change, saves it, updates the inventory mirror and starts unused-asset cleanup.
    /// The string form of StartCoroutine finds CleanUpAssets by name.
    /// </summary>
    public void ChangeElement( string catagory, string part, int material, bool next, string anim)
    {

        generator.ChangeElement(catagory, part, material, next);
        usingLatestConfig = false;
        generator.SaveConfiguration();
        PopulateCharacterElements();
        StartCoroutine("CleanUpAssets");
        Invoke("FixMaterials", .5f);
    }

    public void FixMaterials()
    {
    }

    public void UpdateFixMaterials()
    {
        // Touches only the third skin material, so the renderer needs at least three materials.
        // Once the shader matches, later calls do nothing.
        if (generator.currentSkinRenederer.materials[2].shader.name != "Corus/BRDF")
        {
            // Shader.Find returns null if the shader is not included in the build.
            generator.currentSkinRenederer.materials[2].shader = Shader.Find("Corus/BRDF");
            Texture ramp = (Texture)Resources.Load("bowl_socket_default_d", typeof(Texture));
            generator.currentSkinRenederer.materials[2].SetTexture("_Ramp2D", ramp);
        }
    }


}
