using DG.Tweening;
using UnityEngine;

/// <summary>
/// The heaven portal (prefab "Prefabs/Portal"). Spawned into a level block ahead of the player, it
/// pans with the level and raises OnPlayerEnter once, when it has reached the player.
/// </summary>
public class Portal : MonoBehaviour
{
	public float TimeNormalToHeaven = 1.5f;
	public float TimeHeavenToNormal = 1f;

	public event System.Action OnPlayerEnter;

	private bool mEntered = false;

	public void Initialize()
	{
		TimeNormalToHeaven = AppConfig.Get<float>("Gameplay.Heaven.TimeNormalToHeaven", TimeNormalToHeaven);
		TimeHeavenToNormal = AppConfig.Get<float>("Gameplay.Heaven.TimeHeavenToNormal", TimeHeavenToNormal);
		mEntered = false;
	}

	/// <summary>
	/// Takes the portal out of the level.
	/// </summary>
	public void Hide()
	{
		gameObject.SetActive(false);
		transform.parent = null;
	}

	/// <summary>
	/// Opens the portal at position inside parent (a level block), so it pans with it.
	/// </summary>
	public void Spawn(Transform parent, Vector3 position)
	{
		transform.parent = parent;
		transform.position = position;
		mEntered = false;
		gameObject.SetActive(true);
	}

	/// <summary>
	/// Draws the player's figure into the portal, spinning and shrinking over time.
	/// </summary>
	public Sequence AnimatePlayer(Player player, float time)
	{
		Transform figure = player.AnimObject;
		Sequence sequence = DOTween.Sequence();
		sequence.Append(figure.DOMove(transform.position, time));
		sequence.Join(figure.DORotate(new Vector3(0f, 0f, 360f), time, RotateMode.FastBeyond360));
		sequence.Join(figure.DOScale(Vector3.zero, time));
		return sequence;
	}

	void OnEnable()
	{
		Player.onPlayerMovedDelegate += OnPlayerMoved;
	}

	void OnDisable()
	{
		Player.onPlayerMovedDelegate -= OnPlayerMoved;
	}

	private void OnPlayerMoved(Player player, float distance)
	{
		if (mEntered || player == null || transform.position.x > player.transform.position.x)
		{
			return;
		}
		mEntered = true;
		if (OnPlayerEnter != null)
		{
			OnPlayerEnter();
		}
	}
}
