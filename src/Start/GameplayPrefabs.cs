using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds, in code, the gameplay prefabs (straw, level blocks of every world theme, heaven block,
/// portal, distance marker) and the Game scene's level objects wired to them. No art: renderers
/// are plain stand-ins sized to what they show.
///
/// Block layout, in a block's own space: the block starts at x 0 on the ground line (y 0), which
/// is the player's y. The player stops at the Checkpoint; the straw hangs StrawSpawnOffset.x to
/// its right, so each cave is centred under that line.
/// </summary>
public static class GameplayPrefabs
{
	private const string StrawPath = "Prefabs/Straw";
	private const string PortalPath = "Prefabs/Portal";
	private const string HeavenBlockPath = "Prefabs/HeavenBlock";
	private const string DistanceMarkerPath = "Prefabs/PortalDistanceMarker";
	private const string LevelBlocksPath = "LevelBlocks";

	private const float BlockWidth = 8f;
	private const float CheckpointX = 3f;
	private const int BlocksLaid = 8;
	/// <summary>
	/// How far left of the player the panners start; a block is dropped once it is wholly left of it.
	/// </summary>
	private const float PannerOriginBehindPlayer = 2f;

	private static readonly Vector3 StrawSpawnOffset = new Vector3(0.5f, 0.3f, 0f);
	private static readonly Vector3 StrawCarryOffset = new Vector3(-0.4f, 0.6f, 0f);

	private class CaveKind
	{
		public string name;
		public float depth;      // from the ground line down to the cave's top
		public float height;
		public float width;
		public float minOil;
		public float maxOil;
		public float capacity;
	}

	private static readonly CaveKind[] kCaves = {
		new CaveKind { name = "Cave_Small", depth = 1.5f, height = 1f, width = 2.4f, minOil = 0.4f, maxOil = 0.9f, capacity = 8f },
		new CaveKind { name = "Cave_Medium", depth = 3f, height = 1.4f, width = 2.4f, minOil = 0.3f, maxOil = 0.8f, capacity = 10f },
		new CaveKind { name = "Cave_Large", depth = 4.5f, height = 1.8f, width = 2.4f, minOil = 0.2f, maxOil = 0.7f, capacity = 12f },
	};

	private static readonly CaveKind kHeavenCave = new CaveKind { name = "Cave_Heaven", depth = 5.5f, height = 1f, width = 2.4f, minOil = 0.6f, maxOil = 0.8f, capacity = 20f };

	private static GameObject sStraw;
	private static GameObject sPortal;
	private static GameObject sHeavenBlock;
	private static GameObject sMarker;
	private static GameObject sClouds;
	private static GameObject sStars;
	private static List<LevelBlock> sBlocks = new List<LevelBlock>();

	/// <summary>
	/// Registers every gameplay prefab with the engine host (again after a host reset).
	/// </summary>
	public static void RegisterPrefabs()
	{
		Straw();
		Portal();
		HeavenBlock();
		Marker();
		Blocks();
		Clouds();
		Stars();
	}

	/// <summary>
	/// Gives a player (prefab or object) its two straw spawn points, in use and carried, wired to
	/// the straw prefab.
	/// </summary>
	public static void AddStrawSpawns(Player player)
	{
		player.strawSpawn = AddSpawn(player.transform, "StrawSpawn", StrawSpawnOffset);
		player.strawSpawnCarrying = AddSpawn(player.transform, "StrawSpawnCarrying", StrawCarryOffset);
	}

	/// <summary>
	/// Builds in the current scene the main level panner, the effects panner, the optional (Moon)
	/// panner, the HeavenSpawner and the DistanceMarkerSpawner, wired to the prefabs. The panners
	/// start PannerOriginBehindPlayer left of playerPosition, on its ground line.
	/// </summary>
	public static void BuildLevel(Vector3 playerPosition)
	{
		Vector3 origin = playerPosition - new Vector3(PannerOriginBehindPlayer, 0f, 0f);

		LevelPanner main = AddPanner("LevelPanner", origin, Blocks());
		main.isMainPanner = true;

		LevelPanner effects = AddPanner("EffectsPanner", origin, new List<LevelBlock> { Clouds().GetComponent<LevelBlock>() });
		effects.isEffects = true;

		LevelPanner optional = AddPanner("OptionalPanner", origin, new List<LevelBlock> { Stars().GetComponent<LevelBlock>() });
		optional.isOptional = true;

		HeavenSpawner heaven = Build.Add<HeavenSpawner>("HeavenSpawner", null);
		heaven.heavenBlockPrefab = HeavenBlock().GetComponent<LevelBlock>();

		DistanceMarkerSpawner markers = Build.Add<DistanceMarkerSpawner>("DistanceMarkerSpawner", null);
		markers.markerPrefabs.Add(Marker().GetComponent<PortalDistanceMarker>());
	}

	private static LevelPanner AddPanner(string name, Vector3 origin, List<LevelBlock> prefabs)
	{
		LevelPanner panner = Build.Add<LevelPanner>(name, null);
		panner.transform.position = origin;
		panner.numBlocks = BlocksLaid;
		panner.blockPrefabs = prefabs;
		return panner;
	}

	private static SpawnPoint AddSpawn(Transform parent, string name, Vector3 offset)
	{
		SpawnPoint spawn = AddChild(parent.gameObject, name, offset).AddComponent<SpawnPoint>();
		spawn.prefab = Straw();
		return spawn;
	}

	private static GameObject Straw()
	{
		return Prefab(ref sStraw, StrawPath, () => {
			GameObject go = new GameObject("Straw");
			BoxCollider2D collider = go.AddComponent<BoxCollider2D>();
			collider.isTrigger = true;
			collider.size = new Vector2(0.2f, 0.5f);
			collider.offset = new Vector2(0f, 0.25f);
			go.AddComponent<SpriteRenderer>();
			go.AddComponent<Straw>();
			return go;
		});
	}

	private static GameObject Portal()
	{
		return Prefab(ref sPortal, PortalPath, () => {
			GameObject go = new GameObject("Portal");
			go.AddComponent<SpriteRenderer>().localBounds = new Bounds(new Vector3(0f, 1f, 0f), new Vector3(1.5f, 2f, 0f));
			go.AddComponent<Portal>();
			return go;
		});
	}

	private static GameObject HeavenBlock()
	{
		return Prefab(ref sHeavenBlock, HeavenBlockPath, () => BuildBlock("HeavenBlock", Theme.Any, kHeavenCave));
	}

	private static GameObject Marker()
	{
		return Prefab(ref sMarker, DistanceMarkerPath, () => {
			GameObject go = new GameObject("PortalDistanceMarker");
			PortalDistanceMarker marker = go.AddComponent<PortalDistanceMarker>();
			GameObject image = AddChild(go, "Image", Vector3.zero);
			Build.Set(marker, "imageRenderer", image.AddComponent<MeshRenderer>());
			GameObject text = AddChild(go, "Distance", new Vector3(0f, 0.5f, 0f));
			Build.Set(marker, "textDistance", text.AddComponent<tk2dTextMesh>());
			return go;
		});
	}

	private static List<LevelBlock> Blocks()
	{
		if (sBlocks.Count == 0 || sBlocks[0] == null)
		{
			sBlocks.Clear();
			foreach (Theme theme in System.Enum.GetValues(typeof(Theme)))
			{
				if (theme == Theme.Any)
				{
					continue;
				}
				foreach (CaveKind cave in kCaves)
				{
					string name = "Block_" + cave.name.Substring("Cave_".Length);
					GameObject go = EngineHost.RegisterPrefab(LevelBlocksPath + "/" + theme + "/" + name, () => BuildBlock(name, theme, cave));
					sBlocks.Add(go.GetComponent<LevelBlock>());
				}
			}
		}
		return sBlocks;
	}

	private static GameObject Clouds()
	{
		return Prefab(ref sClouds, LevelBlocksPath + "/Effects/Clouds", () => BuildDecor("Clouds", Theme.Any, 4f));
	}

	private static GameObject Stars()
	{
		return Prefab(ref sStars, LevelBlocksPath + "/Moon/Stars", () => BuildDecor("Stars", Theme.Moon, 6f));
	}

	/// <summary>
	/// The prefab registered at path, built and registered on first use (again after a host reset).
	/// </summary>
	private static GameObject Prefab(ref GameObject cache, string path, System.Func<GameObject> build)
	{
		if (cache == null)
		{
			cache = EngineHost.RegisterPrefab(path, build);
		}
		return cache;
	}

	/// <summary>
	/// An empty level block of the theme, BlockWidth wide.
	/// </summary>
	private static GameObject NewBlock(string name, Theme theme)
	{
		GameObject go = new GameObject(name);
		LevelBlock block = go.AddComponent<LevelBlock>();
		block.width = BlockWidth;
		block.theme = theme;
		return go;
	}

	private static GameObject BuildDecor(string name, Theme theme, float height)
	{
		GameObject go = NewBlock(name, theme);
		AddChild(go, "Sprite", new Vector3(BlockWidth / 2f, height, 0f)).AddComponent<SpriteRenderer>();
		return go;
	}

	private static GameObject BuildBlock(string name, Theme theme, CaveKind kind)
	{
		GameObject go = NewBlock(name, theme);

		GameObject ground = AddChild(go, "Ground", new Vector3(BlockWidth / 2f, -0.5f, 0f));
		ground.AddComponent<MeshRenderer>().localBounds = new Bounds(Vector3.zero, new Vector3(BlockWidth, 1f, 0f));

		AddChild(go, "Checkpoint", new Vector3(CheckpointX, 0f, 0f)).AddComponent<Checkpoint>();

		// The cave's trigger and its "Oil" renderer cover the same box, so the fill fraction the
		// cave keeps maps onto both.
		GameObject caveObj = AddChild(go, kind.name, new Vector3(CheckpointX + StrawSpawnOffset.x, -kind.depth - kind.height / 2f, 0f));
		BoxCollider2D collider = caveObj.AddComponent<BoxCollider2D>();
		collider.isTrigger = true;
		collider.size = new Vector2(kind.width, kind.height);
		OilCave cave = caveObj.AddComponent<OilCave>();
		cave.minOilStartLevel = kind.minOil;
		cave.maxOilStartLevel = kind.maxOil;
		cave.capacity = kind.capacity;
		GameObject oil = AddChild(caveObj, "Oil", Vector3.zero);
		oil.AddComponent<MeshRenderer>().localBounds = new Bounds(Vector3.zero, new Vector3(kind.width, kind.height, 0f));

		GameObject sign = AddChild(go, "OilCaveSign", new Vector3(CheckpointX - 1.5f, 1.2f, 0f));
		OilCaveSign caveSign = sign.AddComponent<OilCaveSign>();
		caveSign.OilCaveText = AddChild(sign, "Text", Vector3.zero).AddComponent<tk2dTextMesh>();

		return go;
	}

	private static GameObject AddChild(GameObject parent, string name, Vector3 localPosition)
	{
		GameObject go = Build.Obj(name, parent);
		go.transform.localPosition = localPosition;
		return go;
	}
}
