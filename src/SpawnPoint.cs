using System.Collections.Generic;
using Cydalor.Core;
using UnityEngine;

/// <summary>
/// Base class for all spawn points in the game
/// </summary>
public class SpawnPoint : CoreBehaviour {
    /// <summary>
    /// Lookup of live spawn points by id, shared by every instance across scenes.
    /// </summary>
    static private Dictionary<string, SpawnPoint> mSpawnPoints = new Dictionary<string, SpawnPoint>();

    public string id;
    public GameObject prefab;
    public bool spawnOnStart;

    // The instance of the prefab that has been spawned by this spawn point
    private GameObject spawnedPrefab;

    protected override void Awake() {
        base.Awake();

        // A point with an empty id is never registered and cannot be found by GetSpawnPoint.
        if (string.IsNullOrEmpty(id) == false) {
            if (mSpawnPoints.ContainsKey(id)) {
                // On a duplicate id, the first registered point keeps the entry and this one stays
                // unregistered.
                Logger.Err(string.Format("SpawnPoint with id {0} already exists", id));
            } else {
                mSpawnPoints.Add(id, this);
            }
        }
    }

    protected override void OnDestroy() {
        base.OnDestroy();

        if (string.IsNullOrEmpty(id) == false && GetSpawnPoint(id) == this) {
            // Unregisters by id when the registered point is destroyed; a duplicate leaves it.
            mSpawnPoints.Remove(id);
        }
    }

    protected override void Start() {
        base.Start();

        if (spawnOnStart) {
            Spawn();
        }
    }

    /// <summary>
    /// Gets the spawn point with the given id, or null if none exists.
    /// </summary>
    static public SpawnPoint GetSpawnPoint(string id) {
        // Returns null for a null or empty id, and also for an unknown id through TryGetValue's
        // default.
        if (string.IsNullOrEmpty(id) == false) {
            SpawnPoint spawnPoint;
            mSpawnPoints.TryGetValue(id, out spawnPoint);
            return spawnPoint;
        }

        return null;
    }

    /// <summary>
    /// Returns null when go is null or MeetsSpawnCriteria is false. spawnedPrefab only tracks the
    /// latest instance.
    /// </summary>
    public virtual GameObject Spawn(GameObject go) {
        if (go != null && MeetsSpawnCriteria()) {
            spawnedPrefab = GameObject.Instantiate(go, transform.position, transform.rotation);
            // Parenting keeps the world pose, so the instance stays exactly on the point.
            spawnedPrefab.transform.parent = this.transform;

            return spawnedPrefab;
        }

        return null;
    }

    /// <summary>
    /// Spawns the prefab on this spawn point.
    /// </summary>
    public GameObject Spawn() {
        return Spawn(prefab);
    }

    /// <summary>
    /// Spawns the prefab on this spawn point and returns the component of type T
    /// </summary>
    public T Spawn<T>(GameObject prefab) where T : Component {
        GameObject go = Spawn(prefab);

        return go != null ? go.GetComponent<T>() : null;
    }

    /// <summary>
    /// Spawns a prefab of type T on the spawn point and returns the component.
    /// </summary>
    public T Spawn<T>() where T : Component {
        // Uses the prefab field. It returns null if nothing spawned or the spawned object has no
        // T, and in that case the object remains in the scene.
        GameObject go = Spawn();

        return go != null ? go.GetComponent<T>() : null;
    }

    /// <summary>
    /// If the SpawnPoint should create its prefab. Override to provide checks.
    /// </summary>
    protected virtual bool MeetsSpawnCriteria() {
        return true;
    }

    /// <summary>
    /// Draws a yellow cross on the spawn point. Use this to visualize where things will spawn.
    /// </summary>
    protected void OnDrawGizmos() {
        // Half-length of each line, so each line is one unit long.
        float size = 0.5f;

        Gizmos.color = Color.yellow;
        Gizmos.DrawLine(transform.position - (Vector3.up * size), transform.position + (Vector3.up * size));
        Gizmos.DrawLine(transform.position - (Vector3.left * size), transform.position + (Vector3.left * size));
        Gizmos.DrawLine(transform.position - (Vector3.forward * size), transform.position + (Vector3.forward * size));
    }
}
