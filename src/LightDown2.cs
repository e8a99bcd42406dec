/*
 * On a cleared result, Start enlarges the image to 12 times its size. EffectExec then shrinks it
 * to zero over _effectTime, which is 0.5 seconds unless Init sets it.
 */
using UnityEngine;
using System.Collections;
using Jallavik.GameResult;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class LightDown2 : MonoBehaviour
{
    const float MAX_SCALE_WEIGHT = 12f;

    Image _image;
    Vector3 defaultScale;

    float _effectTime = 0.5f;

    public void Init(float effectTime)
    {
        _effectTime = effectTime;
    }

    public void EffectExec()
    {
        StartCoroutine(ExecLightDown());
    }

    void Awake()
    {
        // Captured before Start multiplies the scale, so the shrink works from the unenlarged
        // size.
        defaultScale = transform.localScale;
    }

    void Start()
    {
        if (!GameResultRoot.IsCleared)
        {
            Destroy(gameObject);
            return;
        }

        _image = GetComponent<Image>();
        transform.localScale *= MAX_SCALE_WEIGHT;
    }

    IEnumerator ExecLightDown()
    {
        float startTime = Time.time;
        float elapsedRatio = 0f;

        while (elapsedRatio < 1f)
        {
            elapsedRatio = (Time.time - startTime) / _effectTime;
            // With _effectTime 0.5 and 0.25 s elapsed, the ratio is 0.5 and the scale is 6 times
            // default; the ratio can exceed 1 on the last frame, hence the zero after the loop.
            transform.localScale = defaultScale * MAX_SCALE_WEIGHT * (1 - elapsedRatio);
            yield return null;
        }
        transform.localScale = Vector3.zero;
    }
}
