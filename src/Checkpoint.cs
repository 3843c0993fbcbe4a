using UnityEngine;

/// <summary>
/// Marks where in a LevelBlock the player stops to use the straw.
/// </summary>
public class Checkpoint : MonoBehaviour
{
}
