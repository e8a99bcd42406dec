/*
 * Moves a gimmick toward the player every frame once it is activated. SetProperties reads the
 * speed class and size and takes the vertical speed and one of two horizontal speeds from master
 * data. Action then steps along the normalized direction to the player, scaling x and y
 * separately.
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
    public class MotionAgent : GimmickMotion
    {
        float _horizontalSpeed;

        public float VerticalSpeed { get; set; }
        public float HorizontalSpeed
        {
            get { return _horizontalSpeed; }
            set { _horizontalSpeed = value; }
        }
        public float HorizontalSpeedFast { get; set; }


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
            // A missing "speed" or "size" key throws KeyNotFoundException.
            string motionSpeedType = propertyDic["speed"].ToString();

            //初期化
            VerticalSpeed =DataController.GetPropertyFromMasterData(typeof(MotionAgent), ()=>VerticalSpeed, 0.3f);   //落下速度

            if (motionSpeedType.Equals("normal")) {
                //比較軸の動きが敏捷か鈍重か
                HorizontalSpeed = DataController.GetPropertyFromMasterData(typeof(MotionAgent), ()=>HorizontalSpeed, 1f);
            }
            else {
                // Any speed value other than "normal" stores the HorizontalSpeedFast entry,
                // default 2, into HorizontalSpeed.
                HorizontalSpeed = DataController.GetPropertyFromMasterData(typeof(MotionAgent), ()=>HorizontalSpeedFast, 2f);
            }

            //大きさ
            float size = Convert.ToSingle( propertyDic["size"]);
            transform.localScale = new Vector3(size, size, 1);
        }

        void Action()
      	{
            //プレイヤーに近づいていく
            RigidPlayer player = GameController.Player;
            float relX = player.transform.position.x - this.transform.position.x;
            float relY = player.transform.position.y - this.transform.position.y;
            //向きに速度をかける
            Vector3 distance = new Vector3(relX, relY,0).normalized;

            // Scaling the unit direction per axis bends the path. With the player 3 right and 4
            // up, the direction is (0.6, 0.8), and speeds 1 and 0.3 give a step of (0.6, 0.24)
            // units per second.
            Vector3 deltaVec = new Vector3(distance.x * HorizontalSpeed, distance.y * VerticalSpeed, 0);
      	    transform.position += deltaVec * GameTimeController.DeltaTime;
      	}
    }
}
