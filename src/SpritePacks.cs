/*
 * Groups three sprites, one per state, editable in the Unity inspector.
 */
using UnityEngine;

[System.Serializable]
public class SpritePacks
{
    public Sprite DefaultSprite, SpawningSprite, ResetSprite;
}
