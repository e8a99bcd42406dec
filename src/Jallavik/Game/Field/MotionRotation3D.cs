/*
 * Turns a gimmick about the y axis once a TopWall trigger activates it, so in a view along z its
 * width narrows to edge-on and widens again. The setup matches the z-axis spin: a master-data
 * speed in degrees per second, a start angle applied in Start as 180 minus the angle, and a size.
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
    public class MotionRotation3D : GimmickMotion
    {
        float _rotationSpeed;
        Vector3 _rotationAxis = new Vector3(0, 1, 0);   //回転軸
        float _initialAngle;

        public float RotationSpeed
        {
            get { return _rotationSpeed; }
            set { _rotationSpeed = value; }
        }
        /// <summary>
        /// RotationSpeedFast and RotationSpeed share one field.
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
            // At angle 90 the start turn is 90 degrees about y, leaving the sprite edge-on when
            // viewed along z.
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
                RotationSpeed = DataController.GetPropertyFromMasterData(typeof(MotionRotation3D), ()=>RotationSpeed, 90f);   //回転速度
            }
            else {
                RotationSpeed = DataController.GetPropertyFromMasterData(typeof(MotionRotation3D), ()=>RotationSpeedFast, 180f);   //回転速度Fast
            }
            _initialAngle = Convert.ToSingle(propertyDic["angle"]);

            //大きさ
            float size = Convert.ToSingle( propertyDic["size"]);
            transform.localScale = new Vector3(size, size, 1);
        }

        //回転する
        void Action()
        {
            // At the fast 180 degrees per second, a full turn takes two seconds of game time.
            transform.RotateAround (transform.position, _rotationAxis, RotationSpeed * GameTimeController.DeltaTime );
        }
    }
}
