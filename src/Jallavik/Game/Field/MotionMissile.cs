/*
 * Aims a gimmick at the player and launches it. After TopWall activation, Action waits until the
 * player is within DistanceThreshold vertically. It then fixes a turn angle and a flight velocity
 * toward where the player is at that moment. It turns at RotationSpeed degrees per second until
 * the angle is used up, then flies in a straight line without following the player.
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
    public class MotionMissile : GimmickMotion
    {
        float _rotationSpeed;
        float _rotateAngle;
        Vector3 _directionUnit = Vector3.zero;
        bool _isFindTarget;
        float _distanceThreshold;

        public float RotationSpeed
        {
            get { return _rotationSpeed; }
            set { _rotationSpeed = value; }
        }

        public float Speed { get; set; }

        public float DistanceThreshold
        {
            get { return _distanceThreshold; }
            set { _distanceThreshold = value; }
        }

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
            //初期化
            RotationSpeed = DataController.GetPropertyFromMasterData(typeof(MotionMissile), ()=>RotationSpeed, 240f);
            Speed = DataController.GetPropertyFromMasterData(typeof(MotionMissile), ()=>Speed, 10f);
            DistanceThreshold = DataController.GetPropertyFromMasterData(typeof(MotionMissile), ()=>DistanceThreshold, 10f);

            //大きさ
            float size = Convert.ToSingle( propertyDic["size"]);
            transform.localScale = new Vector3(size, size, 1);
        }

        //プレイヤーをターゲットに設定し、その角度と進路を調べて回転後に発射
        void Action()
      	{
            //プレイヤーの情報を取得
            RigidPlayer player = GameController.Player;

            //標的を探してるなら
            if (!_isFindTarget)
            {
                //Y方向のみの距離を算出
                float relY = Mathf.Abs(player.transform.position.y - this.transform.position.y);
                if (relY < DistanceThreshold)
                {
                    //プレイヤーの方向への回転角を算出
                    float angle = Mathf.Atan2(player.transform.position.y - this.transform.position.y, player.transform.position.x - this.transform.position.x) * Mathf.Rad2Deg - 90.0f;
                    if (angle < -180.0f)
                    {
                        _rotateAngle = angle + 360.0f;
                    }
                    else
                    {
                        _rotateAngle = angle;
                    }

                    //距離算出
                    float relX = player.transform.position.x - this.transform.position.x;
                    float signedRelY = player.transform.position.y - this.transform.position.y;
                    // The velocity is fixed here, Speed units per second along the direction at
                    // detection.
                    _directionUnit = new Vector3(relX, signedRelY,0).normalized * Speed;

                    _isFindTarget = true;
                }
            }
            else if (_rotateAngle != 0)
            {
                //逆方向だったら速度の符号反転
                float angleSpeed = RotationSpeed * GameTimeController.DeltaTime;
                if (_rotateAngle < 0.0f)
                {
                    angleSpeed = -angleSpeed;
                }
                // Clamping the last step to the remaining angle brings _rotateAngle to exactly 0,
                // which ends the turn. At 240 degrees per second and 0.1 s frames, a 30-degree
                // turn goes as 24 then 6.
                if (Mathf.Abs(_rotateAngle) - Mathf.Abs(angleSpeed) < 0.0f)
                {
                    angleSpeed = _rotateAngle;
                }

                //回り切らないで終わった時の為の調整
                _rotateAngle -= angleSpeed;

                //回転
                transform.Rotate(new Vector3(0.0f, 0.0f, angleSpeed));
            }
            else
            {
                //回転終了したら進路方向に進む
                this.transform.position += _directionUnit * GameTimeController.DeltaTime;
            }
      	}
    }
}
