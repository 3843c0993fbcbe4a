using System.Collections;
using Cydalor.Core;
using Cydalor.Core.Event;
using UnityEngine;

/// <summary>
/// The player's straw. Its transform sits at the tip and its trigger BoxCollider2D reaches up by
/// the straw's length. Held, it grows above the ground as a measuring stick; released, it is
/// plunged so its top ends at the ground line. The caves' triggers tell it, through its object's
/// dispatcher, which cave its tip is in.
/// </summary>
public class Straw : CoreBehaviour
{
	public bool IsExpanding { get; private set; }

	private float mExpandSpeed = 4f;         // units a second while held ("Gameplay.StrawSpeed")
	private float mInsertTime = 0.25f;       // seconds the plunge takes ("Gameplay.StrawInsertTime")
	private float mPerfectTolerance = 0.2f;  // tip within this of the oil's base is perfect ("Gameplay.PerfectTolerance")
	private float mLength = 0.5f;
	private BoxCollider2D mCollider;
	private OilCave mCave;
	private EventHandle<StrawEnteredCaveEvent> mEnteredHandle;
	private EventHandle<StrawExitedCaveEvent> mExitedHandle;

	protected override void Awake()
	{
		base.Awake();

		mExpandSpeed = AppConfig.Get<float>("Gameplay.StrawSpeed", mExpandSpeed);
		mInsertTime = AppConfig.Get<float>("Gameplay.StrawInsertTime", mInsertTime);
		mPerfectTolerance = AppConfig.Get<float>("Gameplay.PerfectTolerance", mPerfectTolerance);

		mCollider = GetComponent<BoxCollider2D>();
		SetLength(mLength);

		mEnteredHandle = GetEventDispatcher().Subscribe<StrawEnteredCaveEvent>(OnEnteredCave);
		mExitedHandle = GetEventDispatcher().Subscribe<StrawExitedCaveEvent>(OnExitedCave);
	}

	protected override void OnDestroy()
	{
		GetEventDispatcher().Unsubscribe(mEnteredHandle);
		GetEventDispatcher().Unsubscribe(mExitedHandle);
		base.OnDestroy();
	}

	protected override void Update()
	{
		base.Update();

		if (IsExpanding)
		{
			SetLength(mLength + mExpandSpeed * Time.deltaTime);
		}
	}

	public void Show()
	{
		SetVisible(true);
	}

	public void Hide()
	{
		SetVisible(false);
	}

	public void StartExpanding()
	{
		IsExpanding = true;
	}

	public void StopExpanding()
	{
		IsExpanding = false;
	}

	/// <summary>
	/// Grows the straw at its speed until it is h long.
	/// </summary>
	public IEnumerator ExpandToHeight(float h)
	{
		while (mLength < h)
		{
			SetLength(Mathf.Min(h, mLength + mExpandSpeed * Time.deltaTime));
			yield return null;
		}
	}

	/// <summary>
	/// Plunges the straw straight down until its top is at groundY and its tip at groundY minus its
	/// length, then waits for the caves' triggers to have seen it.
	/// </summary>
	public IEnumerator InsertIntoGround(float groundY)
	{
		IsExpanding = false;

		float startY = transform.position.y;
		float endY = groundY - mLength;
		float t = 0f;
		while (t < mInsertTime)
		{
			yield return null;
			t += Time.deltaTime;
			SetTipY(Easing.Ease(startY, endY, mInsertTime, Mathf.Min(t, mInsertTime), EaseType.QuadraticIn));
		}
		SetTipY(endY);

		yield return null;
		yield return null;
	}

	/// <summary>
	/// In a cave with the tip at or under its oil line and not under the oil's base.
	/// </summary>
	public bool IsInOil()
	{
		if (mCave == null)
		{
			return false;
		}
		float tip = TipY();
		return tip <= mCave.OilHeight() && tip >= mCave.OilBase();
	}

	public bool IsPerfect()
	{
		return IsInOil() && TipY() - mCave.OilBase() <= mPerfectTolerance;
	}

	/// <summary>
	/// Drains the cave the straw is in down to the straw's tip, reporting each frame's amount.
	/// </summary>
	public IEnumerator DrinkOil(System.Action<float> oilDepletedCallback)
	{
		if (mCave == null)
		{
			yield break;
		}
		mCave.CalculateStrawInsertionDepth(TipY());
		yield return mCave.DepleteOil(oilDepletedCallback);
	}

	public Bounds GetBounds()
	{
		return mCollider.bounds;
	}

	private void OnEnteredCave(StrawEnteredCaveEvent evt)
	{
		mCave = evt.cave;
	}

	private void OnExitedCave(StrawExitedCaveEvent evt)
	{
		if (mCave == evt.cave)
		{
			mCave = null;
		}
	}

	private float TipY()
	{
		return transform.position.y;
	}

	private void SetTipY(float y)
	{
		Vector3 p = transform.position;
		p.y = y;
		transform.position = p;
	}

	private void SetLength(float l)
	{
		mLength = l;
		if (mCollider != null)
		{
			mCollider.size = new Vector2(mCollider.size.x, l);
			mCollider.offset = new Vector2(0f, l / 2f);
		}
	}

	private void SetVisible(bool visible)
	{
		foreach (Renderer r in GetComponentsInChildren<Renderer>(true))
		{
			r.enabled = visible;
		}
	}
}
