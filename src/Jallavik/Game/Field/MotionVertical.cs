/*
 * Moves a gimmick up and down once a TopWall trigger activates it. SetProperties sets the speed,
 * travel width, size and direction. Action steps along y, counts the distance in _currentMoveWidth
 * and reverses when the width is used up, so the gimmick oscillates between its start and
 * MoveWidth beyond it. With the long width, touching a SideWall also reverses it.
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
    public class MotionVertical : GimmickMotion
    {
        Vector3 _deltaVec = new Vector3(0, 3, 0);
        float _moveWidth;
        float _currentMoveWidth;
        string _moveWidthType = string.Empty;

        public float Speed 
        {
            get { return _deltaVec.y; }
            set { _deltaVec.y = value; }
        }
        /// <summary>
        /// Unlike Speed, SpeedFast is a separate property that never touches _deltaVec; the fast
        /// branch stores its master-data value through Speed.
        /// </summary>
        public float SpeedFast { get; set; }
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
            if (motionSpeedType.Equals("normal")) {
                Speed = DataController.GetPropertyFromMasterData(typeof(MotionVertical), ()=>Speed, 3f);
            }
            else {
                Speed = DataController.GetPropertyFromMasterData(typeof(MotionVertical), ()=>SpeedFast, 6f);
            }

            _moveWidthType = propertyDic["moveWidth"].ToString();
            if (_moveWidthType.Equals("normal")) {
                MoveWidth = DataController.GetPropertyFromMasterData(typeof(MotionVertical), ()=>MoveWidth, 2f);
            }
            else if (_moveWidthType.Equals("short")) {
                MoveWidth = DataController.GetPropertyFromMasterData(typeof(MotionVertical), ()=>MoveWidthShort, 1f);
            }
            else {
                // Values other than "normal" and "short" get the long width, but only exactly
                // "long" bounces off side walls.
                MoveWidth = DataController.GetPropertyFromMasterData(typeof(MotionVertical), ()=>MoveWidthLong, 20f);
            }

            //大きさ
            float size = Convert.ToSingle(propertyDic["size"]);
            transform.localScale = new Vector3(size, size, 1);

            //上下どっち向き
            string direction = propertyDic["direction"].ToString();
            if(direction.Equals("down")){
                // Placed after the speed assignment, which overwrites _deltaVec.y, so "down" makes
                // the final speed negative.
                _deltaVec *= -1;
            }
        }

        //_deltaVecに格納された速度で動く。MoveWidth設定されている場合_deltaVecが方向ベクトルと逆になる。
        void Action()
      	{
            float moveSpan = _deltaVec.y * GameTimeController.DeltaTime;
            _currentMoveWidth += Mathf.Abs(moveSpan);
            if (_currentMoveWidth >= _moveWidth)
            {
                // Overshoot is trimmed from the turning step. With width 1, speed 3 and 0.1 s
                // frames, the fourth step reaches 1.2, so the gimmick moves only 0.3 - 0.2 = 0.1
                // before reversing.
                moveSpan = _deltaVec.normalized.y * (Mathf.Abs(moveSpan) - (_currentMoveWidth - _moveWidth));
                _deltaVec *= -1;
                _currentMoveWidth = 0;
            }
      	    transform.position += new Vector3(0, moveSpan, 0);
      	}

        void OnTriggerEnter2D(Collider2D other)
        {
            // Only the first TopWall contact activates it; later ones fall through to the SideWall
            // test, which they fail.
            if (other.gameObject.tag.Equals("TopWall") && !_isActive)
            {
                _isActive = true;
            }
            else if (other.gameObject.tag.Equals("SideWall"))
            {
                //移動幅 = 最大の時のみ対応
                if (_moveWidthType.Equals("long"))
                {
                    _deltaVec *= -1;
                    _currentMoveWidth = 0;
                }
            }
        }
    }
}
