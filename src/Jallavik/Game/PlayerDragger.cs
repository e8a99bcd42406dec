/*
 * Turns left-button drags into player movement. Each frame the button is held, the pointer's
 * movement since the previous frame is converted to world space and passed to every ObjectMover
 * found on this object.
 */
using UnityEngine;
using Jallavik.Utils;

namespace Jallavik.Game
{
    /// <summary>
    /// プレイヤーを動かすクラス
    /// </summary>
    [RequireComponent(typeof(ObjectMover))]
    public class PlayerDragger : BaseMonoBehaviour
    {
        /// <summary>
        /// ボタンが押されているかどうかを保持する
        /// </summary>
        private bool _isButtonDown;

        /// <summary>
        /// 直前のマウスのポジション
        /// </summary>
        private Vector3 _mousePositionInPreviousFrame;

        /// <summary>
        /// プレイヤー移動を行うクラス
        /// </summary>
        private ObjectMover[] _playerMovers;

        // Use this for initialization
        void Awake()
        {
            // Collects every component on this object that implements ObjectMover.
            _playerMovers = GetInterfaceComponents<ObjectMover>();
            if (_playerMovers == null)
            {
                Debug.LogError("object mover がありません。");
            }
            else
            {
                Debug.Log(_playerMovers);
            }
        }

        // Update is called once per frame
        void Update()
        {
            // 前フレームのボタンがおされているかどうか
            var isButtonDownInPreviousFrame = _isButtonDown;

            // ボタンから手を離した時
            if (Input.GetMouseButtonUp(0))
            {
                // The release check runs before the move step, so the frame of release moves
                // nothing. The press check runs last, so the press frame also moves nothing, and
                // the next frame measures from the press position.
                _isButtonDown = false;
            }

            // マウスポジションを取得
            var mousePosition = Input.mousePosition;

            // ボタンが押されているとき
            if (_isButtonDown)
            {
                // ボタン押下の最初のフレーム
                if (!isButtonDownInPreviousFrame)
                {
                    _mousePositionInPreviousFrame = mousePosition;
                }
                else
                {
                    // プレイヤーの移動
                    var vec = CameraController.MainCamera.ScreenToWorldPoint(mousePosition)
                        - CameraController.MainCamera.ScreenToWorldPoint(_mousePositionInPreviousFrame);

                    // The delta is a difference of two world points: if the pointer maps to (2,1)
                    // this frame and (1.5,1) last frame, each mover gets (0.5,0,0).
                    foreach (var mover in _playerMovers)
                    {
                        mover.Move(vec);
                    }

                    // マウスポジションを更新
                    _mousePositionInPreviousFrame = mousePosition;
                }
            }

            // ボタンが押されたとき
            if (Input.GetMouseButtonDown(0))
            {
                _mousePositionInPreviousFrame = Input.mousePosition;
                _isButtonDown = true;
            }
        }
    }
}
