/*
 * Fills each oil cave, tracks a straw inside it, and drains it while the player drinks. On Start
 * each cave reads its start-level range and capacity from config, picks a random fill fraction in
 * that range and sends it to the oil mesh's material. Trigger callbacks and the insertion-depth
 * methods set `strawInCave`. They send entered and exited events to the straw's owning
 * `CoreBehaviour`, and they record `newOilLine`, the fill fraction at the straw tip. `DepleteOil`
 * lowers the fill toward `newOilLine` and reports each frame's volume through a callback. A mask
 * camera and a level sign also read this cave state.
 */
using UnityEngine;
using System.Collections;
using DarkTonic.MasterAudio;
using Cydalor.Core;

public class StrawEnteredCaveEvent : Cydalor.Core.Event.EventHelper<StrawEnteredCaveEvent>
{
    public OilCave cave;
    public StrawEnteredCaveEvent(OilCave c)
    {
        cave = c;
    }
}
public class StrawExitedCaveEvent : Cydalor.Core.Event.EventHelper<StrawExitedCaveEvent>
{
    public OilCave cave;
    public StrawExitedCaveEvent(OilCave c)
    {
        cave = c;
    }
}

public class OilCave : CoreBehaviour {

	public float minOilStartLevel;
	[HideInInspector]
	public float defaultOilLevel = 1f;
	public float maxOilStartLevel = 1f;
    public float capacity = 1f;
    public float multiplier = 1f;
	/// <summary>
	/// Fraction of the cave's height drained per second of drinking; at 0.3 a full cave empties in
	/// about 3.3 seconds.
	/// </summary>
	private float kOilDepleteSpeed = 0.3f;

    /// <summary>
    /// Shared by every cave instance. Each Start reads it to scale capacity, then increments it, so
    /// caves spawned later hold more oil.
    /// </summary>
    public static int NumCavesSpawned = 0;
    private bool strawInCave = false;
    private float _oilLevel;
	private MeshRenderer oilRenderer;
	/// <summary>
	/// Fill fraction at the straw tip, from 0 at the cave bottom to 1 at the top. It stays 0 until
	/// a depth is computed, which lets a drink drain the cave completely.
	/// </summary>
	private float newOilLine = 0;

	protected override void Start()
    {
        base.Start();

        Transform oilMesh = transform.Find("Oil");
        if (!oilMesh)
        {
            Logger.Err("Could not find child object with a name of 'Oil'.");
        }
		oilRenderer = oilMesh.GetComponent<MeshRenderer>();

		// The config keys embed this GameObject's name, so caves with the same name share
		// settings; the inspector values act only as fallbacks.
		minOilStartLevel = AppConfig.Get<float>("Gameplay.OilCaves." + name + ".MinOilStartLevel", minOilStartLevel);
		maxOilStartLevel = AppConfig.Get<float>("Gameplay.OilCaves." + name + ".MaxOilStartLevel", maxOilStartLevel);
		capacity = AppConfig.Get<float>("Gameplay.OilCaves." + name + ".Capacity", capacity);

        float multiplierDelta = AppConfig.Get<float>("Gameplay.CaveCapacityMultiplier", .2f);
        defaultOilLevel = Random.Range(minOilStartLevel, maxOilStartLevel);
        Debug.Log("Starting Cave: " + name);
        SetOilCaveLevel(defaultOilLevel);

        // With the default delta of 0.2, the third cave spawned (counter 2) gets a multiplier of 1
        // + 0.2 * 2 = 1.4.
        multiplier = 1 + multiplierDelta * NumCavesSpawned;
        NumCavesSpawned++;
    }

	public float OilHeight()
	{
		// The world-space bounds of the oil mesh give its bottom and top. With a centre at y 5 and
		// an extent of 2, base is 3 and top is 7, so a fill of 0.5 returns 5.
		float baseLevel = oilRenderer.transform.position.y - oilRenderer.bounds.extents.y;
		float topLevel = oilRenderer.transform.position.y + oilRenderer.bounds.extents.y;
		float height = topLevel - baseLevel;
		return baseLevel + (height * defaultOilLevel);
	}

	public float OilBase()
	{
		return oilRenderer.transform.position.y - oilRenderer.bounds.extents.y;
	}

	/// <summary>
	/// Runs as a coroutine, stepping once per frame. The callback receives each step's volume,
	/// which is the fraction drained times `GetCapacity`.
	/// </summary>
	public IEnumerator DepleteOil(System.Action<float> oilDepletedCallback)
	{
		float oilLevel = defaultOilLevel;
		while (true)
		{
			float oilDepleteAmount = Time.deltaTime * kOilDepleteSpeed;
			// The step is reported before the clamp below, so the final frame reports a full step
			// even when the clamp shortens it.
			oilDepletedCallback(oilDepleteAmount * GetCapacity());
			oilLevel -= oilDepleteAmount;
			if (oilLevel <= newOilLine)
			{
				oilLevel = newOilLine;
				SetOilCaveLevel(oilLevel);
				// The cave keeps the drained level, so OilHeight and a later drink start from it.
				defaultOilLevel = oilLevel;
				break;
			}
			SetOilCaveLevel(oilLevel);
			yield return null;
		}
	}
	
	void OnTriggerEnter2D(Collider2D coll)
	{
		ProcessTriggerEnterStay(coll);
    }
	
	void OnTriggerStay2D(Collider2D coll)
	{
		ProcessTriggerEnterStay(coll);
	}

    private void ProcessTriggerEnterStay(Collider2D coll)
    {
        Collider2D myCollider = GetComponent<Collider2D>();
        
        // If the straw's bottom is below the cave's bottom, the straw counts as having left. The
        // exit handler then clears the flag and sends the exited event once.
        if (coll.bounds.min.y < myCollider.bounds.min.y)
        {
            if(strawInCave)
            {
                OnTriggerExit2D(coll);
            }   

            return;
        }

        // If the straw's bottom is at or below the cave's top, the straw is inside. Because
        // `strawInCave` is set here, the repeated Stay calls send only one entered event.
        if (coll.bounds.min.y <= myCollider.bounds.max.y)
        {
            if (!strawInCave)
            {
                strawInCave = true;
                CoreBehaviour root = coll.gameObject.GetComponentInParent<CoreBehaviour>();
                if (root != null)
                {
                    root.GetEventDispatcher().DispatchEvent(new StrawEnteredCaveEvent(this));
                }
            }
        }
    }
	
	public void CalculateStrawInsertionDepth(Collider2D coll)
	{
		Collider2D myCollider = GetComponent<Collider2D>();
		float entireLength = myCollider.bounds.max.y - myCollider.bounds.min.y;
		if (coll.bounds.min.y <= myCollider.bounds.max.y)
		{
			// For cave bounds from y 0 to 10 and a straw bottom at 4, the oil line becomes 0.4, so
			// drinking stops at 40% full.
			newOilLine = Mathf.Clamp01((coll.bounds.min.y - myCollider.bounds.min.y) / entireLength);
			if (!strawInCave)
			{
				strawInCave = true;
                CoreBehaviour root = coll.gameObject.GetComponentInParent<CoreBehaviour>();
                if (root != null)
				{
					root.GetEventDispatcher().DispatchEvent(new StrawEnteredCaveEvent(this));
				}
			}
        }
    }

    public void CalculateStrawInsertionDepth(float yPos)
	{
		Collider2D myCollider = GetComponent<Collider2D>();
		float bMin = myCollider.bounds.min.y;
		float bMax = myCollider.bounds.max.y;
		if (yPos <= bMax)
		{
			// `InverseLerp` already clamps to 0..1. This overload sets `strawInCave` without
			// sending an event, so a later trigger entry sends no entered event either.
			newOilLine = Mathf.InverseLerp(bMin, bMax, yPos);
			newOilLine = Mathf.Clamp01(newOilLine);
			strawInCave = true;
        }
    }
	
	void OnTriggerExit2D(Collider2D coll)
	{
        // A straw already counted out by passing the cave's bottom is not reported again.
        if (!strawInCave)
        {
            return;
        }
        strawInCave = false;
        CoreBehaviour root = coll.GetComponentInParent<CoreBehaviour>();
        if (root != null)
		{
			root.GetEventDispatcher().DispatchEvent(new StrawExitedCaveEvent(this));
		}
    }
	
	private void SetOilCaveLevel(float oilLevel)
	{
        _oilLevel = oilLevel;
        // `material` gives this renderer its own material instance, so each cave shows its own
        // level. `_oilLevel` keeps the same fraction for `GetOilLevel`.
        oilRenderer.material.SetFloat("_OilLevel", oilLevel);
	}

    public float GetOilLevel()
    {
        // This returns volume, not a fraction. For example, capacity 100, multiplier 1.2 and fill
        // 0.5 give 60.
        return GetCapacity() * _oilLevel;
    }

    public float GetCapacity()
    {
        return capacity * multiplier;
    }
}

/**************************************************************
 *
 *   OilCaveMaskRender.cs
 *   
 *   Renders out the scene (2d sprites only) into just an image 
 *   resembling the gradient occlusion levels of oil. 
 *   i.e. Still image of solid black gradient cutouts silhoutted by values closest to white.
 */

public class OilCaveMaskRender : MonoBehaviour
{
    public RenderTexture screenSpaceOilMask;

    private Camera oilMaskCamera;

	/// <summary>
	/// The mask texture is sized to the screen at Start and is not resized later.
	/// </summary>
	void Start()
	{
        screenSpaceOilMask = new RenderTexture(Screen.width, Screen.height, 0, RenderTextureFormat.ARGB32);
      
        GameObject cameraGO = new GameObject("OilMaskRender");
        cameraGO.transform.parent = transform;
        cameraGO.transform.localPosition = Vector3.zero;
        oilMaskCamera = cameraGO.AddComponent<Camera>();
        // The hidden camera copies this object's camera, so the mask lines up pixel for pixel with
        // the main view.
        oilMaskCamera.CopyFrom(GetComponent<Camera>());
        oilMaskCamera.targetTexture = screenSpaceOilMask;
        oilMaskCamera.backgroundColor = Color.black;
        oilMaskCamera.clearFlags = CameraClearFlags.SolidColor;
        // Kept disabled so it renders only when `OnPreRender` asks, never on its own.
        oilMaskCamera.enabled = false;
        // Shaders read the mask through the global name `_OilMaskTex`.
        Shader.SetGlobalTexture("_OilMaskTex", screenSpaceOilMask);
	}

    void OnDestroy()
    {
        if (screenSpaceOilMask != null)
        {
            screenSpaceOilMask.Release();
        }
    }

    void OnPreRender()
    {
        oilMaskCamera.enabled = true;
        // Only renderers whose shaders carry a matching "Oil" tag are drawn, with the mask shader,
        // over a black clear.
        oilMaskCamera.RenderWithShader(Shader.Find("Custom/ScreenSpaceOilMask"), "Oil");
        oilMaskCamera.enabled = false;
    }
}

/**************************************************************
 *
 *   OilCaveSign.cs
 *   
 *   Updates the sign in the level to show exactly how 
 *   much oil is left in the oil cave :D
 */

public class OilCaveSign : MonoBehaviour
{
    public tk2dTextMesh OilCaveText;

    private OilCave oilCave;

    private void Start()
    {
        LevelBlock levelBlock = GetComponentInParent<LevelBlock>();
        if (levelBlock != null)
        {
            // The sign finds the cave that shares its `LevelBlock`. If none is found, `LateUpdate`
            // leaves the text unchanged.
            oilCave = levelBlock.GetComponentInChildren<OilCave>();
        }
    }

    void LateUpdate()
    {
        if (oilCave != null && OilCaveText != null)
        {
            // Shows the cave's remaining volume rounded to a whole number. For example, 59.6 shows
            // as 60.
            OilCaveText.text = Mathf.RoundToInt(oilCave.GetOilLevel()).ToString();
        }
    }
}
