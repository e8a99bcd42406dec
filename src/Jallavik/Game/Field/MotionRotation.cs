/*
 * Spins a gimmick in place about the z axis once a TopWall trigger activates it. SetProperties
 * picks a speed in degrees per second from master data and reads the start angle and size. Start
 * applies the start rotation, and Action adds speed times frame time each frame.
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
    public class MotionRotation : GimmickMotion
    {
        float _rotationSpeed;
        Vector3 _rotationAxis = new Vector3(0, 0, 1);   //回転軸
        float _initialAngle;

        public float RotationSpeed
        {
            get { return _rotationSpeed; }
            set { _rotationSpeed = value; }
        }
        /// <summary>
        /// Shares _rotationSpeed with RotationSpeed, so reading either gives the speed in use.
        /// </summary>
        public float RotationSpeedFast
        {
            get { return _rotationSpeed; }
            set { _rotationSpeed = value; }
        }

        void Start ()
        {
            //初期角度を設定
            Vector3 initialAngle = _rotationAxis * (180.0f - _initialAngle);
            // Start runs after SetProperties, so _initialAngle is already set; an angle of 0
            // starts the sprite turned 180 degrees.
            this.transform.Rotate(initialAngle);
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
            //初期化
            string motionSpeedType = propertyDic["speed"].ToString();
            if (motionSpeedType == "normal") {
                RotationSpeed = DataController.GetPropertyFromMasterData(typeof(MotionRotation), ()=>RotationSpeed, 90f);   //回転速度
            }
            else {
                RotationSpeed = DataController.GetPropertyFromMasterData(typeof(MotionRotation), ()=>RotationSpeedFast, 180f);   //回転速度Fast
            }
            _initialAngle = Convert.ToSingle(propertyDic["angle"]);

            //大きさ
            float size = Convert.ToSingle( propertyDic["size"]);
            transform.localScale = new Vector3(size, size, 1);
        }

        //回転する
        void Action()
        {
            // Rotating around its own position spins it without moving it; at 90 degrees per
            // second, a quarter turn takes one second of game time.
            transform.RotateAround (transform.position, _rotationAxis, RotationSpeed * GameTimeController.DeltaTime );
        }
    }
}
