using UnityEngine;
using Jallavik.GameResult;
using Jallavik.Game;

public class ResultLight : MonoBehaviour
{
    [SerializeField]
    private bool _isActiveOnFailed = default;

    [SerializeField]
    private float _rotateSpeed = 10.0f;

    /// <summary>
    /// The light shows only after a cleared stage, or also after a failed one when
    /// _isActiveOnFailed is set. Destroy takes effect at the end of the frame.
    /// </summary>
    private void Start()
    {
        if (!GameResultRoot.IsCleared && !_isActiveOnFailed)
        {
            GameObject.Destroy(gameObject);
        }

        // 生成時の拡大エフェクト
        Jallavik.Game.iTweenForGame.ScaleFrom(gameObject, Jallavik.Game.iTweenForGame.Hash("scale", Vector3.zero, "ignoretimescale", true, "time", 0.5f));
    }

    private void Update()
    {
        // Rotates about the view axis at _rotateSpeed degrees per second, whatever the frame rate.
        transform.Rotate(Vector3.forward * _rotateSpeed * Time.deltaTime);
    }
}
