/*
 * Test harness for a portal effect, with inspector buttons bound to its two methods. TransitionIn
 * moves the object to a target while spinning it endlessly, shrinks it to nothing after 0.3
 * seconds, and fades in a white overlay. TransitionOut places it full size at a second spot and
 * moves it back to the position recorded in Start while the overlay fades out.
 */
using UnityEngine;
using DG.Tweening;

public class PortalAnimationTest : MonoBehaviour {

	public Transform spiralTarget;
	public Transform startSpotHeaven;
	private Vector2 _origpos;
	public SpriteRenderer whiteout;

	

	[InspectorButton("TransitionIn")]
	public bool transitionIn;
	[InspectorButton("TransitionOut")]
	public bool transitionOut;

	void Start()
	{
		_origpos = transform.position;
	}

	public void TransitionIn() {
		whiteout.color = new Color(1f, 1f, 1f, 0);
		transform.position = _origpos;
		transform.localScale = Vector3.one;
		transform.DOMove(spiralTarget.position, 0.8f);
		transform.DORotate(new Vector3(0,0,360), 0.3f, RotateMode.FastBeyond360).SetLoops(-1, LoopType.Incremental).SetEase(Ease.Linear);

		transform.DOScale(Vector3.zero, 1f).SetDelay(0.3f);
		whiteout.DOFade(1f, 1.5f);
	}

	public void TransitionOut() {
		// Kills the looping rotation and any other tweens still running on the transform before it
		// is repositioned.
		transform.DOKill();
		whiteout.color = new Color(1f, 1f, 1f, 1f);
		transform.position = startSpotHeaven.position;
		transform.DOScale(Vector3.one, 0f);
		transform.DOMove(_origpos, 3);
		whiteout.DOFade(0f, 2f);
	}
}
