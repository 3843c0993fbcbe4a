/*
 * Store tile that spawns a character prefab and animates it only while the tile is selected. It
 * subscribes to scroll-page selected and deselected events in Awake, without checking which item
 * the event refers to, and unsubscribes in OnDestroy. Selecting enlarges the character and resumes
 * its animation at once. Deselecting restores its scale and freezes the animation half a second
 * later through a coroutine that a new selection cancels. Init sets playerData, which SpawnPrefab
 * reads for the prefab.
 */
using UnityEngine;
using System.Collections;

using System.Collections.Generic;
using Cydalor.Core;
using Cydalor.Core.Event;
using DarkTonic.MasterAudio;

public class PlayerStoreTile : CoreBehaviour
{
    public SpawnPoint playerSpawnPoint;

    public tk2dTextMesh placeholder;

    [HideInInspector]
    public UnlockablePlayer playerData;

    private GameObject playerGameObject;

    private EventHandle<ScrollPageSelectedItemEvent> selectedHandle;
    private EventHandle<ScrollPageDeselectedItemEvent> deselectedHandle;

    private Coroutine deselectCoroutine;
    private Animator playerAnim;
    private Spine.Unity.SkeletonAnimation playerSkel;

    protected override void Awake()
    {
        base.Awake();
        selectedHandle = GetEventDispatcher().Subscribe<ScrollPageSelectedItemEvent>(OnSelectedEvent);
        deselectedHandle = GetEventDispatcher().Subscribe<ScrollPageDeselectedItemEvent>(OnDeselectedEvent);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        GetEventDispatcher().Unsubscribe<ScrollPageSelectedItemEvent>(selectedHandle);
        GetEventDispatcher().Unsubscribe<ScrollPageDeselectedItemEvent>(deselectedHandle);
    }

    void OnSelectedEvent(ScrollPageSelectedItemEvent evt)
    {
        OnSelected();
    }

    public void OnSelected()
    {
        // A freeze still pending from a deselect just before would stop the selected character.
        if (deselectCoroutine != null)
        {
            StopCoroutine(deselectCoroutine);
            deselectCoroutine = null;
        }

        AnimatedTimescale = 1f;

        if (playerGameObject != null)
        {
            playerGameObject.transform.localScale = new Vector3(1.35f, 1.35f, 1.35f);
        }
    }

    void OnDeselectedEvent(ScrollPageDeselectedItemEvent evt)
    {
        OnDeselected();
    }

    public void OnDeselected()
    {
        // Stops the previous delay so two pending freezes cannot overlap.
        if (deselectCoroutine != null)
        {
            StopCoroutine(deselectCoroutine);
        }

        // Before SpawnPrefab there is no character, so nothing is scaled or scheduled.
        if (playerGameObject != null)
        {
            playerGameObject.transform.localScale = Vector3.one;
            deselectCoroutine = StartCoroutine(OnDeselectedCoroutine());
        }
    }

    private IEnumerator OnDeselectedCoroutine()
    {
        yield return new WaitForSeconds(0.5f);
        AnimatedTimescale = 0f;
        // Cleared so OnSelected does not try to stop a coroutine that has already finished.
        deselectCoroutine = null;
    }

    /// <summary>
    /// Write-only. A Spine skeleton takes priority, since SpawnPrefab looks for an Animator only
    /// when no skeleton is found; with neither, the value is ignored.
    /// </summary>
    private float AnimatedTimescale {
        set {
            if (playerSkel != null)
                playerSkel.AnimationState.TimeScale = value;
            else if (playerAnim != null)
                playerAnim.speed = value;
        }
    }

    public void Init(UnlockablePlayer player)
    {
        playerData = player;
        if (placeholder != null)
        {
            // Each space becomes a line break; for example, " Red Fox " shows as "Red" above
            // "Fox".
            placeholder.text = playerData.Name.Trim().Replace(" ", "\n");
        }
    }

    public void SpawnPrefab()
    {
        if (placeholder != null)
        {
            placeholder.gameObject.SetActive(false);
        }

        playerGameObject = playerSpawnPoint.Spawn(playerData.Prefab);

        Renderer[] renderers = playerGameObject.GetComponentsInChildren<Renderer>();
        foreach (Renderer r in renderers)
        {
            // Every renderer under the character moves to the "UI" sorting layer so it draws with
            // the store interface.
            r.sortingLayerName = "UI";
        }
        playerSkel = playerGameObject.GetComponentInChildren<Spine.Unity.SkeletonAnimation>(true);
        if (playerSkel == null)
            playerAnim = playerGameObject.GetComponentInChildren<Animator>(true);

        // Spawned characters start frozen until the tile is selected.
        AnimatedTimescale = 0f;
    }
}
