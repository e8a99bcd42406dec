/*
 * Fades the attached Text from transparent to opaque and then runs an optional callback. With
 * isAwakeStart set, the fade starts from Start using the serialized delay. Otherwise a caller runs
 * FadeAnimationStart, which needs Start to have fetched the Text first.
 */
using Jallavik.Utils;
using System.Collections;
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Jallavik.Utils
{
    [RequireComponent(typeof(Text))]

    //フェード演出を行う。透明から不透明に変化する
    public class FadeAnimationForText : BaseMonoBehaviour
    {
        [SerializeField]
        private float delay_;

        [Header("生成時点でフェードをスタートさせるかどうか")]
        public bool isAwakeStart = true;

        private Text text_;
        private const float ADDALPHA = 0.04f;

        void Start()
        {
            text_ = GetComponent<Text>();

            if ( isAwakeStart )
            {
                FadeAnimationStart( delay_ );
            }
        }

        public void FadeAnimationStart( float delay = 0, Action callBack = null )
        {
            StartCoroutine( FadeAnimation( delay, callBack ) );
        }

        private IEnumerator FadeAnimation( float delay, Action callBack )
        {
            yield return new WaitForSeconds(delay);
            text_.color = new Color(text_.color.r, text_.color.g, text_.color.b, 0);

            // 続きのFrameから
            yield return null;
            // Alpha rises by 0.04 per frame, which takes about 25 frames, so the fade speed
            // follows the frame rate. The callback fires only once alpha reaches 1.
            while (text_.color.a < 1)
            {
                text_.color = new Color(text_.color.r, text_.color.g, text_.color.b, text_.color.a + ADDALPHA);
                yield return null;
            }

            if (callBack != null)
            {
                callBack();
            }
        }
    }
}
