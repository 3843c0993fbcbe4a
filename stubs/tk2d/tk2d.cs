// Stand-in for 2D Toolkit (tk2d), the sprite, text and UI package: only what the game calls.
// Nothing is drawn. Sprites and text meshes keep what is set; text bounds are estimated from the
// character count; tk2dUIItem raises its events and sends its method names to its target; the
// scroll area lays its content out in a row and scrolls it by Value.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>An asset naming a set of sprites; the stand-in holds nothing.</summary>
public class tk2dSpriteCollection : MonoBehaviour
{
}

public class tk2dSprite : MonoBehaviour
{
	/// <summary>Sprite names by id. There is no art, so every name asked for gets the next id.</summary>
	static readonly List<string> sSpriteNames = new List<string>();

	public Vector3 scale = Vector3.one;
	public int spriteId;
	/// <summary>Size of the sprite at scale one, in world units (there is no art to measure).</summary>
	public Vector2 size = Vector2.one;

	/// <summary>The name of the shown sprite, or empty when its id was never named.</summary>
	public string CurrentSpriteName
	{
		get { return spriteId >= 0 && spriteId < sSpriteNames.Count ? sSpriteNames[spriteId] : string.Empty; }
	}

	public int GetSpriteIdByName(string name)
	{
		int id = sSpriteNames.IndexOf(name);
		if (id < 0)
		{
			sSpriteNames.Add(name);
			id = sSpriteNames.Count - 1;
		}
		return id;
	}

	public void SetSprite(int newSpriteId)
	{
		spriteId = newSpriteId;
	}

	public void SetSprite(string spriteName)
	{
		spriteId = GetSpriteIdByName(spriteName);
	}

	/// <summary>Local bounds: the sprite's size times its scale, centred on the object.</summary>
	public Bounds GetBounds()
	{
		return new Bounds(Vector3.zero, new Vector3(size.x * scale.x, size.y * scale.y, 0));
	}
}

/// <summary>A sprite showing only the part of it inside ClipRect (0..1 of its size on each axis).</summary>
public class tk2dClippedSprite : MonoBehaviour
{
	public Rect ClipRect = new Rect(0, 0, 1, 1);
}

public class tk2dFontChar
{
}

/// <summary>A font. With useDictionary, charDict holds its glyphs keyed by character code.</summary>
[Serializable]
public class tk2dFontData
{
	public bool useDictionary;
	public Dictionary<int, tk2dFontChar> charDict = new Dictionary<int, tk2dFontChar>();
}

public class tk2dTextMesh : MonoBehaviour
{
	/// <summary>Nominal glyph width and line height at scale one, in world units, for the estimate.</summary>
	public const float kGlyphWidth = 0.5f;
	public const float kLineHeight = 1f;

	string mText = string.Empty;

	public Color color = Color.white;
	public Vector3 scale = Vector3.one;
	public tk2dFontData font = new tk2dFontData();

	public string text
	{
		get { return mText; }
		set { mText = value ?? string.Empty; }
	}

	/// <summary>
	/// Estimated bounds of the string at the current scale: the longest line's characters times the
	/// glyph width, the line count times the line height, centred on the text's position.
	/// </summary>
	public Bounds GetEstimatedMeshBoundsForString(string str)
	{
		string[] lines = (str ?? string.Empty).Split('\n');
		int longest = 0;
		foreach (string line in lines)
			longest = Math.Max(longest, line.Length);
		Vector3 size = new Vector3(longest * kGlyphWidth * scale.x, lines.Length * kLineHeight * scale.y, 0);
		return new Bounds(transform.position, size);
	}
}

/// <summary>
/// A touchable item. A click raises OnDown and sends the click method name to sendMessageTarget,
/// passing the item.
/// </summary>
public class tk2dUIItem : MonoBehaviour
{
	public GameObject sendMessageTarget;
	public string SendMessageOnClickMethodName = string.Empty;

	public event Action OnDown;

	/// <summary>
	/// Host hook (there is no touch screen): taps the item, down then click, when the item
	/// is enabled and its object active. Answers whether it was tapped.
	/// </summary>
	public bool SimulateClick()
	{
		if (!enabled || !gameObject.activeInHierarchy)
			return false;
		if (OnDown != null)
			OnDown();
		if (sendMessageTarget != null && !string.IsNullOrEmpty(SendMessageOnClickMethodName))
			sendMessageTarget.SendMessage(SendMessageOnClickMethodName, this, SendMessageOptions.DontRequireReceiver);
		return true;
	}
}

/// <summary>A layout box: bMin and bMax are its corners relative to the object's position.</summary>
public class tk2dUILayout : MonoBehaviour
{
	public Vector3 bMin = new Vector3(0, -1, 0);
	public Vector3 bMax = new Vector3(1, 0, 0);
}

public class tk2dUILayoutItem
{
	public bool fixedSize;
	public tk2dUILayout layout;
}

/// <summary>Lays its layouts out in a row from its own origin, each after the one before.</summary>
public class tk2dUILayoutContainer : tk2dUILayout
{
	public List<tk2dUILayoutItem> layoutItems = new List<tk2dUILayoutItem>();

	public void AddLayout(tk2dUILayout layout, tk2dUILayoutItem item)
	{
		item.layout = layout;
		layoutItems.Add(item);
		float x = 0;
		foreach (tk2dUILayoutItem each in layoutItems)
		{
			if (each.layout == null)
				continue;
			Vector3 p = each.layout.transform.localPosition;
			p.x = x - each.layout.bMin.x;
			each.layout.transform.localPosition = p;
			x += each.layout.bMax.x - each.layout.bMin.x;
		}
	}
}

/// <summary>
/// A horizontal scroll area. Value (0..1) moves the content container left by
/// Value * (ContentLength - VisibleAreaLength). Swipes are the host's to set.
/// </summary>
public class tk2dUIScrollableArea : MonoBehaviour
{
	public GameObject contentContainer;
	public float VisibleAreaLength = 1f;
	public float ContentLength;

	float mValue;
	tk2dUILayoutContainer mContainer;

	public bool IsBackgroundButtonDown { get; set; }
	public float SwipeCurrVelocity { get; set; }

	/// <summary>The container the content lays out in; a "Content" child is made when none is set.</summary>
	public tk2dUILayoutContainer ContentLayoutContainer
	{
		get
		{
			if (mContainer == null)
			{
				if (contentContainer == null)
				{
					contentContainer = new GameObject("Content");
					contentContainer.transform.parent = transform;
					contentContainer.transform.localPosition = Vector3.zero;
				}
				mContainer = contentContainer.GetComponent<tk2dUILayoutContainer>();
				if (mContainer == null)
					mContainer = contentContainer.AddComponent<tk2dUILayoutContainer>();
			}
			return mContainer;
		}
	}

	public float Value
	{
		get { return mValue; }
		set
		{
			mValue = Mathf.Clamp01(value);
			if (contentContainer == null)
				return;
			Vector3 p = contentContainer.transform.localPosition;
			p.x = -mValue * Mathf.Max(0, ContentLength - VisibleAreaLength);
			contentContainer.transform.localPosition = p;
		}
	}

	public void SetScrollPercentWithoutEvent(float percent)
	{
		Value = percent;
	}

	/// <summary>ContentLength becomes the summed width of the content's layouts.</summary>
	public void CalculateContentSize()
	{
		float length = 0;
		foreach (tk2dUILayoutItem item in ContentLayoutContainer.layoutItems)
			if (item.layout != null)
				length += item.layout.bMax.x - item.layout.bMin.x;
		ContentLength = length;
		Value = mValue;
	}
}

public class tk2dUIProgressBar : MonoBehaviour
{
	float mValue;

	public float Value
	{
		get { return mValue; }
		set { mValue = Mathf.Clamp01(value); }
	}
}
