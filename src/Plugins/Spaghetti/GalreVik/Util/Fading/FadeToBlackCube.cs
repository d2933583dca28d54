using System;
using System.Collections;
using UniRx;
using UnityEngine;

namespace Plugins.Spaghetti.GalreVik.Util.Fading
{
    // A black cube around the camera whose material fades in and out (alpha 1 hides the view), so that a camera switch or a jump is not seen.
    public class FadeToBlackCube : MonoBehaviour
    {
        public float FadeSeconds = 0.5f;

        public IObservable<Unit> FadeTo(float alpha)
        {
            return Observable.FromMicroCoroutine(() => Fade(alpha));
        }

        private IEnumerator Fade(float alpha)
        {
            var rend = GetComponentInChildren<Renderer>();
            var start = rend != null ? rend.material.color.a : alpha;
            for (float t = 0; t < FadeSeconds && rend != null; t += Time.deltaTime)
            {
                SetAlpha(rend, Mathf.Lerp(start, alpha, t / FadeSeconds));
                yield return null;
            }
            if (rend != null) SetAlpha(rend, alpha);
        }

        private static void SetAlpha(Renderer rend, float alpha)
        {
            var c = rend.material.color;
            rend.material.color = new Color(c.r, c.g, c.b, alpha);
        }
    }
}
