/*
 * One splash screen. Run waits duration seconds while a separate coroutine on this object fills
 * the progress bar, so the bar's timing neither shortens nor lengthens the wait.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace Cydalor.Core.UI
{
    public class SplashScreen : MonoBehaviour
    {
        public tk2dUIProgressBar progressBar;
        public float duration = 3.0f;
        public float progressBarDuration = 2.0f;

        public IEnumerator Run()
        {
            if(progressBar != null)
				StartCoroutine(_DoProgressBar());

            yield return new WaitForSeconds(duration);
        }

        private IEnumerator _DoProgressBar()
        {
            float progress = 0;
            // The loop stops once the bar reaches 0.9 or just above, and leaves the bar there.
            // With progressBarDuration at 2, that takes about 1.8 seconds.
            while (progress < 0.9f)
            {
                yield return null;
                progress += Time.deltaTime / progressBarDuration;
                progress = Mathf.Clamp01(progress);

				if(progressBar != null)
				{
					progressBar.Value = progress;
				}
            }
        }
    }
}
