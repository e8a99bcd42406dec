/*
 * Pops a UI element in from zero scale. Start records the authored scale and shrinks the element
 * to zero. StartAnimation later tweens it back to that scale after an optional delay and then runs
 * a callback.
 */
using Jallavik.Game;
using System;
using System.Collections;
using UnityEngine;

namespace Jallavik.Utils
{
    [RequireComponent(typeof(RectTransform))]
	public class ScaleUpAnimationForRectTrans : BaseMonoBehaviour
	{
        public const float AnimationTime     = 1.0f;
        public const float AnimationTimeBackground  = 0.5f;
		
		private Vector3 baseScale;

		private void Start()
		{
			baseScale = GetComponent<RectTransform>().localScale;
            GetComponent<RectTransform>().localScale = Vector3.zero;
        }

        public void StartAnimation(float delay = 0, bool isResultPopup = true, Action callBack = null)
        {
            StartCoroutine(ScaleUpAnimation( delay, isResultPopup, callBack ));
        }

        private IEnumerator ScaleUpAnimation( float delay, bool isPopup, Action callBack )
        {
            yield return new WaitForSeconds(delay);
            // Popup mode uses the 1 s tween; otherwise a 0.5 s easeOutBack tween runs,
            // overshooting slightly before settling.
            if (isPopup)
            {
                iTweenForGame.ScaleTo(GetComponent<RectTransform>().gameObject, iTweenForGame.Hash(
                    "time", AnimationTime,
                    "scale", baseScale,
                    "ignoretimescale", true));
            }
            else
            {
                iTweenForGame.ScaleTo(GetComponent<RectTransform>().gameObject, iTweenForGame.Hash(
                    "time",  AnimationTimeBackground,
                    "scale", baseScale,
                    "ignoretimescale", true,
                    "easetype", iTweenForGame.EaseType.easeOutBack));
            }
            // Waits the full 1 s in both modes, so the callback also trails the shorter background
            // tween. WaitForSeconds follows timeScale, while the tweens ignore it.
            yield return new WaitForSeconds(AnimationTime);

            if (callBack != null)
            {
                callBack();
            }
            yield break;
        }
    }
}
