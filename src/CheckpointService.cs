using Cydalor.Core;
using UnityEngine;

/// <summary>
/// Finds where the player stops next: the first checkpoint of the level ahead of the player.
/// </summary>
public class CheckpointService : Service<CheckpointService>
{
	/// <summary>
	/// A checkpoint closer than this counts as the one the player stands on, not one ahead.
	/// </summary>
	private const float kReachedTolerance = 0.1f;

	private Transform mPlayer;

	/// <summary>
	/// Forgets the player, so the next look-up finds the one just spawned.
	/// </summary>
	public void Reset()
	{
		mPlayer = null;
	}

	public Vector3 GetNextCheckpointPosition()
	{
		if (mPlayer == null)
		{
			mPlayer = GetContext().GetService<GameplayService>().player.transform;
		}

		float playerX = mPlayer.position.x;
		foreach (Checkpoint checkpoint in LevelPanner.AllCheckpoints)
		{
			Vector3 position = checkpoint.transform.position;
			if (position.x > playerX + kReachedTolerance)
			{
				return position;
			}
		}
		return mPlayer.position;
	}
}
