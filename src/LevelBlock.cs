using UnityEngine;

/// <summary>
/// One stretch of ground, laid end to end by a LevelPanner: it starts at its transform and is
/// width long, with a Checkpoint where the player stops and an OilCave under the straw's line.
/// </summary>
public class LevelBlock : MonoBehaviour
{
	public float width = 8f;
	/// <summary>
	/// The world theme the block belongs to; Any serves every theme that has no blocks of its own.
	/// </summary>
	public Theme theme = Theme.Any;

	private Checkpoint mCheckpoint;

	public Checkpoint Checkpoint
	{
		get
		{
			if (mCheckpoint == null)
			{
				mCheckpoint = GetComponentInChildren<Checkpoint>(true);
			}
			return mCheckpoint;
		}
	}
}
