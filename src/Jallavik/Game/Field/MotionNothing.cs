/*
 * Holds a gimmick still: SetProperties reads its angle and size, and Start turns it once about z
 * by 180 minus the angle. An angle of 180 leaves it as placed; 90 gives a quarter turn.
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
    public class MotionNothing : GimmickMotion
    {
        float _initialAngle;

        void Awake ()
        {
        }

        void Start ()
        {
            //初期角度を設定
            Vector3 initialAngle = new Vector3(0, 0, 1) * (180.0f - _initialAngle);
            this.transform.Rotate(initialAngle);
      	}

        void Update ()
        {
        }

        //JSONからパラメーターをセットして初期化
        public override void SetProperties(Dictionary<string, object> propertyDic)
        {
            //初期化
            _initialAngle = Convert.ToSingle(propertyDic["angle"]);

            //大きさ
            float size = Convert.ToSingle( propertyDic["size"]);
            transform.localScale = new Vector3(size, size, 1);
        }
    }
}
