using UnityEngine;

/// <summary>
/// Lays the heaven level block (one cave) while the player is in heaven.
/// </summary>
public class HeavenSpawner : MonoBehaviour
{
	public static HeavenSpawner Instance { get; private set; }

	public LevelBlock heavenBlockPrefab;

	private LevelBlock mBlock;

	void Awake()
	{
		Instance = this;
	}

	void OnDestroy()
	{
		if (Instance == this)
		{
			Instance = null;
		}
	}

	public LevelBlock Spawn(Vector3 position)
	{
		Despawn();
		mBlock = Instantiate(heavenBlockPrefab);
		mBlock.transform.position = position;
		mBlock.transform.parent = transform;
		return mBlock;
	}

	public void Despawn()
	{
		if (mBlock != null)
		{
			Destroy(mBlock.gameObject);
		}
		mBlock = null;
	}
}
