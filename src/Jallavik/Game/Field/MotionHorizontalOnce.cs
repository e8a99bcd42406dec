/*
 * Fires a gimmick sideways once, without waiting for TopWall activation. Update watches the
 * player's vertical distance, and once it falls below DistanceThreshold, Action runs every frame.
 * Action shakes the gimmick for half a second, then moves it along x until MoveWidth is used up,
 * after which it stays put. SetProperties sets the speed, threshold, width, size and direction.
 */
using System;
using System.Linq.Expressions;
using UnityEngine;
using Jallavik;
using Jallavik.Data;
using Jallavik.Utils;
using System.Collections.Generic;


namespace Jallavik.Game.Field
{
    public class MotionHorizontalOnce : GimmickMotion
    {
        Vector3 _deltaVec = new Vector3(3, 0,0);
        /// <summary>
        /// Shake length in game-time seconds; _currentVibrationTime counts toward it from the first
        /// Action call.
        /// </summary>
        float _vibrationTime = 0.5f;
        float _currentVibrationTime;

        bool _isFindTarget;
        float _currentMoveWidth;

        public float Speed 
        {
            get { return _deltaVec.x; }
            set { _deltaVec.x = value; }
        }
        public float SpeedFast
        {
            get { return _deltaVec.x; }
            set { _deltaVec.x = value; }
        }
        public float MoveWidthShort { get; set; }
        public float MoveWidth { get; set; }
        public float MoveWidthLong { get; set; }
        public float DistanceThreshold { get; set; }


        void Start ()
        {
      	}

        void Update ()
        {
            //プレイヤーの位置を取得
            RigidPlayer player = GameController.Player;

            //対象を探しているなら
            if(!_isFindTarget)
            {
                //Y方向のみの距離を算出
                float relY = Mathf.Abs(player.transform.position.y - this.transform.position.y);
                // Only the y distance counts: with threshold 2, a player 1.5 above or below
                // triggers it at any horizontal distance. Detection is never reset once made.
                if(relY < DistanceThreshold)
                {
                    _isFindTarget = true;
                }
            }
            //対象を発見していたら
            else
            {
                Action();
            }
        }

        //JSONからパラメーターをセットして初期化
        public override void SetProperties(Dictionary<string, object> propertyDic)
        {
            string motionSpeedType = propertyDic["speed"].ToString();
            string moveWidthType = propertyDic["moveWidth"].ToString();

            //初期化
            if (motionSpeedType.Equals("normal"))
            {
                Speed = DataController.GetPropertyFromMasterData(typeof(MotionHorizontalOnce), ()=>Speed, 1.5f);
            }
            else
            {
                Speed = DataController.GetPropertyFromMasterData(typeof(MotionHorizontalOnce), ()=>SpeedFast, 6f);
            }

            DistanceThreshold = DataController.GetPropertyFromMasterData(typeof(MotionHorizontalOnce), ()=>DistanceThreshold, 2f);

            if (moveWidthType.Equals("normal")) {
                MoveWidth = DataController.GetPropertyFromMasterData(typeof(MotionHorizontalOnce), ()=>MoveWidth, 2f);
            }
            else if (moveWidthType.Equals("short")) {
                MoveWidth = DataController.GetPropertyFromMasterData(typeof(MotionHorizontalOnce), ()=>MoveWidthShort, 1f);
            }
            else {
                MoveWidth = DataController.GetPropertyFromMasterData(typeof(MotionHorizontalOnce), ()=>MoveWidthLong, 20f);
            }

            //大きさ
            float size = Convert.ToSingle( propertyDic["size"]);
            transform.localScale = new Vector3(size, size, 1);

            //右に動くか左に動くか
            string direction = propertyDic["direction"].ToString();
            if (direction.Equals("left")){
                // Flipping after the speed is set keeps the sign, since Speed and SpeedFast both
                // write _deltaVec.x.
                _deltaVec *= -1;
            }
        }

        //振動後ロケット発射のような動き
        void Action()
      	{
            _currentVibrationTime += GameTimeController.DeltaTime;

            //振動
            if(_currentVibrationTime < _vibrationTime)
            {
                // Each frame adds a fresh random offset in -0.025..0.025, the same for x and y, so
                // the shake runs along a diagonal.
                float vibration = UnityEngine.Random.Range(-0.025f,0.025f);
      	        transform.position += new Vector3(vibration, vibration, 0);
            }
            else
            {
                //移動幅に満たなければ移動
                float moveSpan = _deltaVec.x * GameTimeController.DeltaTime;
                _currentMoveWidth += Mathf.Abs(moveSpan);
                // A step is applied only if the total after it stays under MoveWidth, so travel
                // stops up to one step short. With speed 1.5, 0.1 s frames and width 2, steps are
                // 0.15; 13 of them reach 1.95, and the fourteenth, reaching 2.1, is skipped.
                if(_currentMoveWidth < MoveWidth)
                {
              	    transform.position += new Vector3(moveSpan, 0,0);
                }
            }      	    
      	}
    }
}
