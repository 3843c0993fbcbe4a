/*
 * Drives the player character's animation, straws, movement and drinking. Each action updates
 * whichever of an Animator or a Spine skeleton is present. `CreateStraw` must run before the straw
 * methods, because they use the spawned drinking straw `mStraw` and the carried straw. The
 * movement coroutine does not move the transform. It splits a distance over eased frames and
 * reports each piece through the static `onPlayerMovedDelegate`. Drinking adds up the per-frame
 * amounts from the straw and sends a `PlayerDrinkOilEvt` for each one through the context's
 * dispatcher.
 */
using DarkTonic.MasterAudio;
using Cydalor.Core;
using Spine.Unity;
using System.Collections;
using UnityEngine;

/**************************************************************
 *
 *   Player.cs
 *   
 *   The Player character. Deals with all movement in the game 
 *   including vertical and horizontal movement. 
 */

public class PlayerDrinkOilEvt : Cydalor.Core.Event.EventHelper<PlayerDrinkOilEvt>
{
    public float TotalOilConsumed;
    public float OilConsumedDelta;
}
public class PlayerLevelUpEvt : Cydalor.Core.Event.EventHelper<PlayerLevelUpEvt>
{
    public int newLevel;
}

public class Player : CoreBehaviour
{
	public delegate void OnMovedDelegate(Player player, float moveDistance);
	public delegate void OnSpawnedDelegate(Player player);
	
	/// <summary>
	/// Both start as empty lambdas, so they can be invoked without a null check.
	/// </summary>
	public static OnSpawnedDelegate onSpawnedDelegate = (player) => {};
	public static OnMovedDelegate onPlayerMovedDelegate = (player, z) => {};

    public float speed = 7;
    public float strawSwapDelay = .24f;
    public SpawnPoint strawSpawn = null;
    public SpawnPoint strawSpawnCarrying = null;
    public EaseType movementEasing;
    public bool playSpechialMusic;

    public Transform AnimObject { get; protected set; }

    private Animator anim;
	private bool isRunning = false;
    private SkeletonAnimation skel;

    public GameObject bubbleWhirlEffect = null;

    public string openMouthSound = "OpemMouth";           // Played when the player starts drinking.
    public string oilComingSound = "Oil_Coming";          // Played by the player drinking.
    public string oilToMouthSound = "Oil_To_Mouth";       // Plays when the player actually takes a drink.
    public string footstepSound = "FootStep";
    public float footStepsSoundSpeed = .1f;               // Play two footsteps sounds staggered.
    
    private Straw mStraw = null;
	private Straw mStrawCarry = null;

    protected override void Awake()
    {
        base.Awake();

        speed = AppConfig.Get<float>("Gameplay.PlayerSpeed", speed);
        anim = GetComponentInChildren<Animator>();
        skel = GetComponentInChildren<SkeletonAnimation>();
        if (anim)
        {
            AnimObject = anim.transform;
        }
        // If both components exist, the Spine skeleton's transform wins as `AnimObject`.
        if (skel)
        {
            AnimObject = skel.transform;
        }
    }

    public void StartExpandingStraw()
    {
        GameObject strawObj = mStraw.gameObject;

        // The drinking straw is parented to the player so it follows the player while it grows.
        strawObj.transform.parent = transform;
        mStraw.Show();
        // Remove the carrying straw
        if (mStrawCarry != null)
        {
            // Unity destroys the object at the end of the frame. After that the field compares
            // equal to null, so the next `CreateStraw` spawns a fresh carried straw.
            Destroy(mStrawCarry.gameObject);
        }
        
        if (anim)
        {
            anim.SetBool("StretchStraw", true);
        }
        if (skel)
        {
            skel.state.SetAnimation(0, "Stretch_Straw", true);
        }

        if (mStraw != null)
        {
            mStraw.StartExpanding();
        }
    }
    
    public void StopExpandingStraw()
    {
        if (anim)
        {
            anim.SetBool("StretchStraw", false);
        }
        if (skel)
        {
            skel.state.SetAnimation(0, "Hit_Straw", false);
        }

        if (mStraw != null)
        {
            mStraw.StopExpanding();
        }
    }
    
    public IEnumerator ExpandToWin()
    {
        // Raycast to find out how long the straw needs to be to drink the final oil cave.
        float distance = 0f;
        // Casts straight down from the player. If the ray misses or the hit object has no cave,
        // `distance` stays 0.
        RaycastHit2D rayHit = Physics2D.Raycast(this.transform.position, Vector3.down);
        if (rayHit.collider != null)
        {
            OilCave cave = rayHit.collider.GetComponentInChildren<OilCave>();
            if (cave != null)
            {
                float oilTopLevel = cave.OilHeight();
                float oilCaveHeight = cave.OilHeight() - cave.OilBase();
                // The straw reaches from the player down to the oil surface, then half the oil
                // column further. For example, a player at y 10, an oil top at 4 and a base at 0
                // give 6 + 2 = 8.
                distance = (transform.position.y - oilTopLevel) + (oilCaveHeight / 2);
            }
        }

        // Setup the straw before we expand it.
        GameObject strawObj = mStraw.gameObject;
        
        strawObj.transform.parent = transform;
        mStraw.Show();
        Destroy(mStrawCarry.gameObject);

        // Play expanding animation
        anim.SetBool("StretchStraw", true);
        yield return StartCoroutine(mStraw.ExpandToHeight(distance));
        anim.SetBool("StretchStraw", false);
    }

    public IEnumerator InsertStrawIntoGround()
    {
        yield return StartCoroutine(mStraw.InsertIntoGround(transform.position.y));
    }
	
	public IEnumerator DrinkOil()
	{        
        if (anim)
        {
            anim.SetBool("Drinking", true);
        }
        if (skel)
        {
            skel.state.SetAnimation(0, "Open_Mouth", true);
        }
        
        MasterAudio.PlaySound(openMouthSound);
        MasterAudio.PlaySound(oilComingSound);
        // The trailing argument is MasterAudio's delay, so the swallow sound starts 1.3 seconds
        // after the others.
        MasterAudio.PlaySound(oilToMouthSound, 1, null, 1.3f);

        float totalOilDepleted = 0f;

        // The closure keeps a running total. Deltas of 0.6 and 0.6 send events with totals of 0.6
        // and then 1.2.
        yield return StartCoroutine(mStraw.DrinkOil((oilDepleteDelta) =>
        {
            totalOilDepleted += oilDepleteDelta;

			GetContext().GetEventDispatcher().DispatchEvent(new PlayerDrinkOilEvt
			{
				OilConsumedDelta = oilDepleteDelta,
				TotalOilConsumed = totalOilDepleted,
			});
		}));

        MasterAudio.StopAllOfSound(oilComingSound);
        MasterAudio.FadeOutAllOfSound(oilToMouthSound, 0.3f);

        if (anim)
        {
            anim.SetBool("Drinking", false);
        }
    }

    public void EnterGameOverState()
    {
        if (anim)
        {
            anim.SetBool("GameOver", true);
        }
        if (skel)
        {
            skel.state.SetAnimation(0, "Game_Over", false);
            // A delay of 0 queues the loop to start as soon as Game_Over finishes.
            skel.state.AddAnimation(0, "Game_Over_Loop", true, 0);
        }
    }

    public void ExitGameOverState()
    {
        if (anim)
        {
            anim.SetBool("GameOver", false);
        }
        if (skel)
        {
            skel.state.SetAnimation(0, "idle", true);
        }
    }

	public void ResetStates()
	{
        if (anim)
        {
            anim.SetBool("StretchStraw", false);
            anim.SetBool("GameOver", false);
            anim.SetBool("Drinking", false);
        }
        if (skel)
        {
            skel.state.SetAnimation(0, "idle", true);
        }
    }
	
	public void CreateStraw()
	{
        // Spawns only the straws that are missing, so repeated calls keep the existing ones.
        if (mStraw == null)
        {
            mStraw = strawSpawn.Spawn<Straw>();
		}
		
        if (mStrawCarry == null)
        {
            mStrawCarry = strawSpawnCarrying.Spawn<Straw>();
		}
		
		// The drinking straw stays hidden until an expand call shows it.
		mStraw.Hide();
	}
	
	public Straw GetStraw()
	{
		return mStraw;
	}
	
	/// <summary>
	/// Unparents the straw and hands it to the caller. With `mStraw` cleared, the next
	/// `CreateStraw` spawns a new one.
	/// </summary>
	public Straw DetachStraw()
	{
		if (mStraw != null)
		{
			mStraw.transform.parent = null;
		}
		Straw tempStraw = mStraw;
		mStraw = null;
        return tempStraw;
	}
	
	public IEnumerator MoveAbsoluteDistance(float distance, float duration)
	{
		return MoveAbsoluteDistance(distance, duration, movementEasing);
	}
	
	/// <summary>
	/// Each frame moves the distance multiplied by the change in eased progress. The sign of the
	/// distance is kept, so negative values move backwards.
	/// </summary>
	public IEnumerator MoveAbsoluteDistance(float distance, float duration, EaseType easeType)
	{
		if (duration > 0)
		{

			if (anim)
			{
				anim.SetFloat("Speed", 1);
			}
			if (skel)
			{
				skel.state.SetAnimation(0, "run", true);
			}

			float remainingDistance = Mathf.Abs(distance);
			float t = 0;
			float previousEase = 0;
			
			isRunning = true;
			// Started by its string name, which is what lets the string form of `StopCoroutine`
			// below stop it.
			StartCoroutine("FootSteps");
			while (remainingDistance > 0)
			{
				// `StopMovement` ends the loop early. The code after the loop still resets the
				// animation and footsteps.
				if (isRunning == false)
				{
					break;
				}
				
				yield return null;
				
				t += Time.deltaTime;
				t = Mathf.Clamp(t, 0, duration);

				float currentEase = Easing.Ease(0, 1, duration, t, easeType);
				float easeThisFrame = currentEase - previousEase;
				previousEase = currentEase;

				float distanceThisFrame = distance * easeThisFrame;
				float distanceThisFrameAbs = Mathf.Abs(distanceThisFrame);

				// Once `t` reaches `duration` the ease stops changing, and this branch moves
				// whatever remains. For example, with distance -6, 5.9 already moved and a zero
				// step, the last report is -0.1.
				if (distanceThisFrameAbs > remainingDistance || easeThisFrame == 0)
				{
					distanceThisFrameAbs = remainingDistance;
					distanceThisFrame = distance < 0 ? -remainingDistance : remainingDistance;
				}

				remainingDistance -= distanceThisFrameAbs;

				onPlayerMovedDelegate(this, distanceThisFrame);
			}

			if (anim)
			{
				anim.SetFloat("Speed", 0);
			}
			if (skel)
			{
				skel.state.SetAnimation(0, "idle", true);
			}

			isRunning = false;
			StopCoroutine("FootSteps");
		}
		else
		{
			// A duration of zero or less reports the whole distance at once, with no animation or
			// footsteps.
			onPlayerMovedDelegate(this, distance);
			yield break;
		}
	}
    
    public void StopMovement()
    {
        isRunning = false;
    }

    public IEnumerator FootSteps()
    {
        // Plays two footsteps per pass, `footStepsSoundSpeed` seconds apart. The loop checks
        // `isRunning` only after both.
        while (isRunning)
        {
            // Right
            MasterAudio.PlaySound(footstepSound);
            yield return new WaitForSeconds(footStepsSoundSpeed);

            // Left
            MasterAudio.PlaySound(footstepSound);
            yield return new WaitForSeconds(footStepsSoundSpeed);
        }
    }

    public void PlayBubbleEffect()
    {
        GameObject bubbleWhirl = Instantiate(bubbleWhirlEffect);
        // Subtracting (1, -0.1, 0) places the effect 1 unit left of the straw spawn and 0.1 above
        // it. The effect is not parented to the player.
        bubbleWhirl.transform.position = strawSpawn.transform.position - new Vector3(1.0f, -0.1f, 0.0f);
    }
}
