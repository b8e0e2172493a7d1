using UnityEngine;

/// <summary>
/// A map prefab: its id, the four spawn points and the background it shows.
/// </summary>
public class Map : MonoBehaviour
{
    public int id;
    public Transform[] spawnPosition;
    // Index into Game.bgSprites; 1 is the menu's.
    public int backgroundID;
    public TweenPosition tweener;
}
