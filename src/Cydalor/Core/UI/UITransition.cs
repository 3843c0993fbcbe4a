/*
 * Plays the named states of its UIStateList on its own GameObject, running each matching state as
 * a separate coroutine and tracking them so StopAll can cancel them. The Coroutine-suffixed
 * methods return the enumerator unstarted, so the caller runs it and can wait on it. The plain
 * methods start it on this component.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Cydalor.Core.UI
{
	public class UITransition : CoreBehaviour
	{
		public UIStateList StateList;

		private List<UIState> playingStates = new List<UIState>();

		#region Coroutines
		
		public IEnumerator PlayCoroutine(string state)
		{
			return _Play(state, UITransitionDirection.Forward, false);
		}
		
		public IEnumerator PlayReverseCoroutine(string state)
		{
			return _Play(state, UITransitionDirection.Reverse, false);
		}
		
		public IEnumerator PlayInstantCoroutine(string state)
		{
			return _Play(state, UITransitionDirection.Forward, true);
		}
		
		public IEnumerator PlayReverseInstantCoroutine(string state)
		{
			return _Play(state, UITransitionDirection.Reverse, true);
		}
		
		#endregion
		
		public void Play(string state)
		{
			StartCoroutine(_Play(state, UITransitionDirection.Forward, false));
		}
		
		public void PlayReverse(string state)
		{
			StartCoroutine(_Play(state, UITransitionDirection.Reverse, false));
		}
		
		public void PlayInstant(string state)
		{
			StartCoroutine(_Play(state, UITransitionDirection.Forward, true));
		}
		
		public void PlayReverseInstant(string state)
		{
			StartCoroutine(_Play(state, UITransitionDirection.Reverse, true));
		}
		
		public void StopAll()
		{
			// Stops coroutines started on this component, including each state's Play, then has
			// each tracked state stop its effects.
			StopAllCoroutines();
			
			foreach(var transition in playingStates)
				transition.Stop();

			playingStates.Clear();
		}
		
		IEnumerator _Play(string stateName, UITransitionDirection dir, bool instant)
		{
			var states = StateList.GetStates(stateName);
			if(states == null)
				yield break;

			playingStates.AddRange(states);

			List<Coroutine> coroutines = new List<Coroutine>();
			foreach(var state in states)
			{
				// Activated before each state starts, since those coroutines run on this
				// component.
				gameObject.SetActive(true);
				coroutines.Add(StartCoroutine(state.Play(gameObject, dir, instant)));
			}

			foreach(var coroutine in coroutines)
				yield return coroutine;

			foreach(var state in states)
				playingStates.Remove(state);
		}
	}
}
