/*
 * Drives a gimmick that stays still until the player comes level with it, then shakes for half a
 * second and moves once straight up or down by a set distance before stopping. SetProperties
 * chooses speed, travel distance, size and direction from the level's property dictionary and
 * master data. Update watches the player's height and, once triggered, runs Action every frame.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Jallavik.Game.Field
{

    public class MotionVerticalOnce : GimmickMotion
    {
        #region Members
        /// <summary>
        /// Set once the player is within DistanceThreshold vertically and never cleared, so the
        /// motion runs only once.
        /// </summary>
        bool _isFindTarget = false;
        /// <summary>
        /// Only y is used: its magnitude is the speed in units per second, and its sign is the
        /// direction.
        /// </summary>
        Vector3 _deltaVec = new Vector3(0, 3, 0);
        float _currentVibrationTime = 0.0f;  // 現在の振動時間
        float _vibrationTime = 0.5f; // 振動の時間定数
        float _currentMoveWidth = 0.0f;
        #endregion

        #region Properties

        // Motion共通設定

        /// <summary>
        /// (Setter)上下ベクトルの大きさを決める
        /// </summary>
        public float Speed
        {
            set
            {
                _deltaVec.y = value;
            }
            get
            {
                return _deltaVec.y;
            }
        }


        // Parameters

        /// <summary>
        /// マスタデータから取得する
        /// 激しい動き
        /// </summary>
        public float SpeedFast { get; set; }


        /// <summary>
        /// マスタデータから取得する
        /// 振動幅(短)
        /// </summary>
        public float MoveWidthShort { get; set; }

        /// <summary>
        /// マスタデータから取得する
        /// 振動幅(中)
        /// </summary>
        public float MoveWidth { get; set; }

        /// <summary>
        /// マスタデータから取得する
        /// 振動幅(長)
        /// </summary>
        public float MoveWidthLong { get; set; }

        /// <summary>
        /// マスタデータから取得する
        /// プレイヤのY軸との距離の許容値
        /// </summary>
        public float DistanceThreshold { get; set; }

        #endregion



        private void Start()
        {
        }

        // Update is called once per frame
        private void Update()
        {
            RigidPlayer player = GameController.Player;
            if (!_isFindTarget)
            {
                float distance = Mathf.Abs(player.transform.position.y - transform.position.y);
                if (distance < DistanceThreshold)
                {
                    _isFindTarget = true;
                }
            }
            else
            {
                // プレイヤーの近くに来たら振動する。
                Action();
            }
        }


        #region Override
        /// <summary>
        /// 動き方の変更
        /// </summary>
        /// <param name="propertyDic">移動種類.</param>
        public override void SetProperties(Dictionary<string, object> propertyDic)
        {
            // The dictionary must hold "speed", "moveWidth", "size" and "direction", or a missing
            // key throws. Any speed other than "normal" reads the SpeedFast value (default 6)
            // instead of Speed (default 1.5).
            string strSpeed = propertyDic["speed"].ToString();
            string strMoveWidth = propertyDic["moveWidth"].ToString();
            if (strSpeed.Equals("normal"))
            {
                Speed = Data.DataController.GetPropertyFromMasterData<float>(typeof(MotionVerticalOnce), () => Speed, 1.5f);
            }
            else
            {
                Speed = Data.DataController.GetPropertyFromMasterData<float>(typeof(MotionVerticalOnce), () => SpeedFast, 6f);
            }

            // 
            // プレイヤと振動体のY軸との距離
            // 
            DistanceThreshold = Data.DataController.GetPropertyFromMasterData<float>(typeof(MotionVerticalOnce), () => DistanceThreshold, 2f);


            // 
            // 振幅（移動幅）
            // 
            if (strMoveWidth.Equals("normal"))
            {
                MoveWidth = Data.DataController.GetPropertyFromMasterData<float>(typeof(MotionVerticalOnce), () => MoveWidth, 2f);
            }
            else if (strMoveWidth.Equals("short"))
            {
                MoveWidth = Data.DataController.GetPropertyFromMasterData<float>(typeof(MotionVerticalOnce), () => MoveWidthShort, 1f);
            }
            else
            {
                // Any width other than "normal" or "short" reads the long value, whose default is
                // 20.
                MoveWidth = Data.DataController.GetPropertyFromMasterData<float>(typeof(MotionVerticalOnce), () => MoveWidthLong, 20f);
            }


            // 
            // スケール
            // 
            float fSize = System.Convert.ToSingle(propertyDic["size"]);
            this.transform.localScale = new Vector3(fSize, fSize, 1);



            // 
            // 方向
            // 
            string strDirection = propertyDic["direction"].ToString();
            // The flip happens after Speed is set, because the Speed setter writes y directly and
            // would overwrite an earlier negation.
            if (strDirection.Equals("down"))
            {
                _deltaVec *= -1.0f;
            }
        }
        #endregion


        #region Private
        /// <summary>
        /// 振動させるモーション
        /// </summary>
        private void Action()
        {
            // Time counts only from the trigger onward.
            _currentVibrationTime += Utils.GameTimeController.DeltaTime;
            /* 振動させる */
            if (_currentVibrationTime < _vibrationTime)
            {
                // The same random offset, within ±0.025, is applied to x and y each frame. The
                // offsets accumulate and are not undone.
                float vibrationWidth = UnityEngine.Random.Range(-0.025f, 0.025f);
                this.transform.position += new Vector3(vibrationWidth, vibrationWidth, 0);
            }

            /* 設定した移動量を移動させる */
            else
            {
                float d_y = _deltaVec.y * Utils.GameTimeController.DeltaTime;
                // Distance is added before the check, so the step that would reach MoveWidth is
                // skipped. At 0.6 units a frame with MoveWidth 2, three steps move 1.8, the fourth
                // is dropped, and nothing moves after that.
                _currentMoveWidth += (Mathf.Abs(d_y));
                if (_currentMoveWidth < MoveWidth)
                {
                    this.transform.position += new Vector3(0, d_y, 0);
                }
            }
        }


        #endregion
    }
}
