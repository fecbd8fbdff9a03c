/*
 * Slowly spins a projector's star pattern around its local z axis, and swaps its texture when a
 * used item carries a texture asset. Awake gives the projector its own material copy and
 * subscribes to "UseItem"; OnDestroy unsubscribes.
 */
using UnityEngine;

public class MPBTilingStars : MonoBehaviour {

    Projector projector;
    Material material;
    Vector2 offset = Vector2.zero;
    Vector3 start_rotation;


    // Use this for initialization
    void Awake () {
        projector = GetComponent<Projector>();
        start_rotation = transform.localRotation.eulerAngles;

        // Because the projector gets its own copy, later SetTexture calls change only this
        // projector and not other users of the original material.
        material = new Material(projector.material);
        projector.material = material;

        //we must set the wrapmode of the texture to repeat, otherwise the shader overshoots the rect and we get artifacts
        Texture texture = material.GetTexture("_ShadowTex");
        texture.wrapMode = TextureWrapMode.Repeat;
        
        NUBroadcastMessenger<NUItem>.AddListener("UseItem", NUItemHdr);
       
    }

    void OnDestroy () {
        NUBroadcastMessenger<NUItem>.RemoveListener("UseItem", NUItemHdr);
    }

    void Start () {
        
    }


    public void NUItemHdr(NUItem item)
    {
        foreach(NUAssetContainer a in item.assets)
        {
            if(NUAssetContainer.Identifier.Textr == a.id)
            {
                Texture txtr = Resources.Load<Texture>(a.assetRef);
                if(txtr != null)
                {
                    txtr.wrapMode = TextureWrapMode.Repeat;
                    material.SetTexture("_ShadowTex", txtr);
                }
            }   
        }   
    }
            
    void Update()
    {
        if (projector.enabled) {
            
            // offset.x grows by 0.1 each frame and is used as extra degrees of z rotation, so the
            // speed depends on frame rate: 60 fps gives 6 degrees a second.
            offset.x += 0.1f;
            offset.y += 0.01f;
        
            Vector3 temp_rot = new Vector3(start_rotation.x, start_rotation.y, start_rotation.z + offset.x);
            transform.localRotation = Quaternion.Euler(temp_rot);
        }
    }
}
