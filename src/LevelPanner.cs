using System.Collections.Generic;
using Cydalor.Core;
using UnityEngine;

/// <summary>
/// Lays LevelBlocks of the current theme end to end from its transform and pans them left as the
/// player walks; a block whose far end passes the panner's origin is dropped and a new one is laid
/// at the end, so new caves keep coming.
/// </summary>
public class LevelPanner : CoreBehaviour
{
	private static readonly List<LevelPanner> sPanners = new List<LevelPanner>();

	public static IList<LevelPanner> AllPanners
	{
		get
		{
			// Drops panners destroyed without OnDestroy reaching them (a reset host).
			sPanners.RemoveAll(p => p == null);
			return sPanners;
		}
	}

	public static LevelPanner MainPanner
	{
		get
		{
			foreach (LevelPanner panner in AllPanners)
			{
				if (panner.isMainPanner)
				{
					return panner;
				}
			}
			return null;
		}
	}

	/// <summary>
	/// The main panner's checkpoints from left to right; the i-th is in MainPanner.GetBlock(i).
	/// </summary>
	public static IEnumerable<Checkpoint> AllCheckpoints
	{
		get
		{
			if (MainPanner == null)
			{
				yield break;
			}
			foreach (LevelBlock block in MainPanner.mBlocks)
			{
				yield return block.Checkpoint;
			}
		}
	}

	public bool isMainPanner;
	public bool isEffects;
	/// <summary>
	/// Laid only when Reset is asked for the optional panners (the Moon theme asks).
	/// </summary>
	public bool isOptional;
	public int numBlocks = 8;
	public List<LevelBlock> blockPrefabs = new List<LevelBlock>();

	/// <summary>
	/// In tutorial mode the blocks are laid in the order listed instead of at random.
	/// </summary>
	public bool IsTutorialMode { get; set; }

	private readonly List<LevelBlock> mBlocks = new List<LevelBlock>();
	private readonly List<Transform> mChildren = new List<Transform>();
	private int mNextInOrder = 0;

	protected override void Awake()
	{
		base.Awake();
		sPanners.Add(this);
	}

	protected override void OnDestroy()
	{
		sPanners.Remove(this);
		base.OnDestroy();
	}

	/// <summary>
	/// Clears the level and lays numBlocks new blocks from the origin; an optional panner stays
	/// empty unless useOptionalPanners.
	/// </summary>
	public void Reset(bool useOptionalPanners)
	{
		foreach (LevelBlock block in mBlocks)
		{
			Destroy(block.gameObject);
		}
		mBlocks.Clear();
		foreach (Transform child in mChildren)
		{
			if (child != null)
			{
				Destroy(child.gameObject);
			}
		}
		mChildren.Clear();
		mNextInOrder = 0;

		if (isOptional && !useOptionalPanners)
		{
			return;
		}
		for (int i = 0; i < numBlocks; i++)
		{
			SpawnBlock();
		}
	}

	/// <summary>
	/// Moves the blocks and the added children distance to the left.
	/// </summary>
	public void Pan(float distance)
	{
		Vector3 shift = new Vector3(distance, 0f, 0f);
		foreach (LevelBlock block in mBlocks)
		{
			block.transform.position = block.transform.position - shift;
		}
		foreach (Transform child in mChildren)
		{
			if (child != null)
			{
				child.position = child.position - shift;
			}
		}

		while (mBlocks.Count > 0 && mBlocks[0].transform.position.x + mBlocks[0].width < transform.position.x)
		{
			Destroy(mBlocks[0].gameObject);
			mBlocks.RemoveAt(0);
			SpawnBlock();
		}
	}

	public LevelBlock GetBlock(int i)
	{
		if (i < 0 || i >= mBlocks.Count)
		{
			return null;
		}
		return mBlocks[i];
	}

	/// <summary>
	/// Makes t pan with the level (a straw left in the ground).
	/// </summary>
	public void AddChild(Transform t)
	{
		t.parent = transform;
		mChildren.Add(t);
	}

	private void SpawnBlock()
	{
		List<LevelBlock> choices = BlocksOfTheme();
		if (choices.Count == 0)
		{
			return;
		}

		LevelBlock prefab;
		if (IsTutorialMode)
		{
			prefab = choices[mNextInOrder % choices.Count];
			mNextInOrder++;
		}
		else
		{
			prefab = choices[Random.Range(0, choices.Count)];
		}

		Vector3 position = transform.position;
		if (mBlocks.Count > 0)
		{
			LevelBlock last = mBlocks[mBlocks.Count - 1];
			position.x = last.transform.position.x + last.width;
		}
		LevelBlock block = Instantiate(prefab);
		block.transform.position = position;
		block.transform.parent = transform;
		mBlocks.Add(block);
	}

	private List<LevelBlock> BlocksOfTheme()
	{
		Theme theme = Theme.Any;
		if (GetContext().IsServiceRegistered<GameplayService>())
		{
			theme = GetContext().GetService<GameplayService>().Theme;
		}

		List<LevelBlock> themed = new List<LevelBlock>();
		List<LevelBlock> any = new List<LevelBlock>();
		foreach (LevelBlock prefab in blockPrefabs)
		{
			if (prefab.theme == theme)
			{
				themed.Add(prefab);
			}
			else if (prefab.theme == Theme.Any)
			{
				any.Add(prefab);
			}
		}
		if (themed.Count > 0)
		{
			return themed;
		}
		return any.Count > 0 ? any : blockPrefabs;
	}
}
