using System.Collections.Generic;
using Cydalor.Core;
using UnityEngine;

/// <summary>
/// While the heaven portal is open, puts a marker at the next checkpoint telling how far the
/// portal is from there.
/// </summary>
public class DistanceMarkerSpawner : CoreBehaviour
{
	public static DistanceMarkerSpawner Instance { get; private set; }

	/// <summary>
	/// One marker per theme; the first serves a theme that has none.
	/// </summary>
	public List<PortalDistanceMarker> markerPrefabs = new List<PortalDistanceMarker>();
	private readonly Vector3 mOffset = new Vector3(0f, 1.5f, 0f);

	private PortalDistanceMarker mMarker;

	protected override void Awake()
	{
		base.Awake();
		Instance = this;
	}

	protected override void OnDestroy()
	{
		if (Instance == this)
		{
			Instance = null;
		}
		base.OnDestroy();
	}

	public void SpawnMarker()
	{
		GameplayService gameplay = GetContext().GetService<GameplayService>();
		if (!gameplay.IsHeavenPortalOpen || markerPrefabs.Count == 0 || LevelPanner.MainPanner == null)
		{
			return;
		}

		PortalDistanceMarker prefab = markerPrefabs[0];
		foreach (PortalDistanceMarker marker in markerPrefabs)
		{
			if (marker.Theme == gameplay.Theme)
			{
				prefab = marker;
			}
		}

		if (mMarker != null)
		{
			Destroy(mMarker.gameObject);
		}

		Vector3 position = GetContext().GetService<CheckpointService>().GetNextCheckpointPosition() + mOffset;
		mMarker = Instantiate(prefab);
		mMarker.transform.position = position;
		LevelPanner.MainPanner.AddChild(mMarker.transform);
		mMarker.SetDistance(gameplay.HeavenPortal.transform.position.x - position.x);
	}
}
