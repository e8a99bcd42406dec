/*
 * Moves a gimmick back and forth along x once a TopWall trigger activates it. SetProperties sets
 * the speed, travel width, size and starting direction. Action counts the distance travelled in
 * _currentMoveWidth and reverses when the width is used up, so the gimmick swings between its
 * start and MoveWidth beyond it. With the long width, touching a SideWall also reverses it.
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
    public class MotionHorizontal : GimmickMotion
    {
        Vector3 _deltaVec = new Vector3(3, 0,0);
        float _moveWidth;
        float _currentMoveWidth;
        string _moveWidthType = string.Empty;

        /// <summary>
        /// Speed and SpeedFast both read and write _deltaVec.x, so the sign set by direction shows
        /// through them.
        /// </summary>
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
        public float MoveWidth
        {
            get { return _moveWidth; }
            set { _moveWidth = value; }
        }
        public float MoveWidthLong { get; set; }
        public float MoveWidthShort { get; set; }


        void Start ()
        {
      	}

        void Update ()
        {
            if (_isActive)
            {
                Action();
            }
        }

        //JSONからパラメーターをセットして初期化
        public override void SetProperties(Dictionary<string, object> propertyDic)
        {
            string motionSpeedType = propertyDic["speed"].ToString();

            //初期化
            if (motionSpeedType.Equals("normal"))
            {
                Speed = DataController.GetPropertyFromMasterData(typeof(MotionHorizontal), ()=>Speed, 3f);
            }
            else
            {
                // Any speed other than "normal" reads the SpeedFast entry, default 6.
                Speed = DataController.GetPropertyFromMasterData(typeof(MotionHorizontal), ()=>SpeedFast, 6f);
            }

            _moveWidthType = propertyDic["moveWidth"].ToString();
            if (_moveWidthType.Equals("normal")) {
                MoveWidth = DataController.GetPropertyFromMasterData(typeof(MotionHorizontal), ()=>MoveWidth, 2f);
            }
            else if (_moveWidthType.Equals("short")) {
                MoveWidth = DataController.GetPropertyFromMasterData(typeof(MotionHorizontal), ()=>MoveWidthShort, 1f);
            }
            else {
                // Any width value besides "normal" and "short" gets the long width, but side-wall
                // bounces happen only for exactly "long".
                MoveWidth = DataController.GetPropertyFromMasterData(typeof(MotionHorizontal), ()=>MoveWidthLong, 20f);
            }

            //大きさ
            float size = Convert.ToSingle( propertyDic["size"]);
            transform.localScale = new Vector3(size, size, 1);

            //右に動くか左に動くか
            string direction = propertyDic["direction"].ToString();
            // This must follow the Speed assignment, which overwrites _deltaVec.x; "left" makes
            // the speed negative.
            if (direction.Equals("left")){
                _deltaVec *= -1;
            }
        }

        //_deltaVecに格納された速度で動く。MoveWidth設定されている場合_deltaVecが方向ベクトルと逆になる。
        void Action()
      	{
            float moveSpan = _deltaVec.x * GameTimeController.DeltaTime;
            _currentMoveWidth += Mathf.Abs(moveSpan);
            // The turning step is cut to what remains of the width. With width 2, speed 3 and 0.1
            // s frames, the seventh 0.3 step brings the total to 2.1, so the gimmick moves only
            // 0.2 and then turns; normalized.x supplies the ±1 sign.
            if (_currentMoveWidth >= _moveWidth)
            {
                moveSpan = _deltaVec.normalized.x * (Mathf.Abs(moveSpan) - (_currentMoveWidth - _moveWidth));
                _deltaVec *= -1;
                _currentMoveWidth = 0;
            }
      	    transform.position += new Vector3(moveSpan, 0, 0);
      	}

        //トップorサイドに衝突したら
        void OnTriggerEnter2D(Collider2D other)
        {
            if (other.gameObject.tag.Equals("TopWall"))
            {
                _isActive = true;
            }
            else if (other.gameObject.tag.Equals("SideWall"))
            {
                //MoveWidth = 最大の時のみ対応
                if (_moveWidthType.Equals("long"))
                {
                    _deltaVec *= -1;
                    // Resetting the count gives a full width of travel after each wall bounce.
                    _currentMoveWidth = 0;
                }
            }
        }

    }
}
