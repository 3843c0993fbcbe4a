/*
 * Reward box that shakes around its starting position while the unwrap coroutine waits. It then
 * restores that position, spawns the break effect, and plays the pop and win sounds. Update
 * applies the shake only while the intensity is positive.
 */
using UnityEngine;
using System.Collections;
using Cydalor.Core.Utility;
using DarkTonic.MasterAudio;

public class RewardBox : MonoBehaviour {

	public GameObject boxBreak;

	public Tween unselectedTween = new Tween();

	public void PlayUnselectedAnim()
	{
		unselectedTween.Play(gameObject);
	}



	private float shakeIntensity;
	private Vector3 originPosition;

	public IEnumerator PlayUnwrapAnimation(float duration)
	{
		// The origin is captured here, so any movement of the box during the shake is undone when
		// the coroutine ends.
		originPosition = transform.position;
		shakeIntensity = 0.15f;

		MasterAudio.PlaySound("Box_Shake");
		yield return new WaitForSeconds(duration);

		MasterAudio.StopAllOfSound("Box_Shake");

		shakeIntensity = 0f;
		transform.position = originPosition;

		Instantiate(boxBreak, transform.position, transform.rotation);
		MasterAudio.PlaySound("Box_Pop");
		MasterAudio.PlaySound("Reward_Win", 1f, null, 0.2f);
	}

	public void Update()
	{
		if (shakeIntensity > 0)
		{
			// A fresh random offset of up to 0.15 units is applied every frame.
			transform.position = originPosition + Random.insideUnitSphere * shakeIntensity;
		}
	}
}
