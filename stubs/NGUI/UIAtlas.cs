// Stand-in for NGUI's UIAtlas: the sprite sheet a UISprite draws from. The scripts only hold
// references to it.
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
}
