/*
 * At start, grows the Image from zero to 12 times its original scale over _effectTime. _effectTime
 * has no default, so Init needs to set it before Start runs.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class LightUp : MonoBehaviour
{
    const float MAX_SCALE_WEIGHT = 12f;
    Image _image;

    float _effectTime;

    public void Init(float effectTime)
    {
        _effectTime = effectTime;
    }

    void Awake()
    {
        _image = GetComponent<Image>();
    }

    void Start()
    {
        StartCoroutine(ExecLightUp());
    }

    IEnumerator ExecLightUp()
    {
        float startTime = Time.time;
        float elapsedRatio = 0f;
        // The original scale is saved before zeroing because it is the base that the growth
        // multiplies.
        Vector3 defaultScale = transform.localScale;
        transform.localScale = Vector3.zero;

        while (elapsedRatio < 1f)
        {
            elapsedRatio = (Time.time - startTime) / _effectTime;
            // Grows linearly from zero to 12× the original scale; the last frame's ratio is
            // clamped, so it ends at 12×.
            transform.localScale = defaultScale * MAX_SCALE_WEIGHT * Mathf.Min(1f, elapsedRatio);
            yield return null;
        }
    }
}
