/*
 * After Delay seconds, fades the attached Image from transparent to opaque: the alpha is zeroed,
 * then raised by 0.04 each frame until it reaches 1, which takes about 25 frames, so the duration
 * depends on the frame rate. Delay is read when Start launches the coroutine, so it must be set
 * before then.
 */
using Jallavik.Utils;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Jallavik.Utils
{
    [RequireComponent(typeof(Image))]
    public class FadeAnimationForImage : BaseMonoBehaviour
    {
        private const float ADDALPHA = 0.04f;

        private Image image_;
        public float Delay { get; set; }

        void Start()
        {
            image_ = GetComponent<Image>();
            StartCoroutine(FadeAnimation());
        }

        private IEnumerator FadeAnimation()
        {
            yield return new WaitForSeconds(Delay);
            image_.color = new Color(image_.color.r, image_.color.g, image_.color.b, 0);

            yield return null;
            while (image_.color.a < 1)
            {
                image_.color = new Color(image_.color.r, image_.color.g, image_.color.b, image_.color.a + ADDALPHA);
                yield return null;
            }
        }
    }
}
