/*
 * Base for gimmick movement: each subclass reads its settings in SetProperties, and most move only
 * once _isActive turns true on entering a TopWall trigger.
 */
using System.Linq.Expressions;
using UnityEngine;
using Jallavik;
using Jallavik.Data;
using Jallavik.Utils;
using System.Collections.Generic;


namespace Jallavik.Game.Field
{
    public abstract class GimmickMotion : BaseMonoBehaviour
    {
        protected bool _isActive = false;

        public abstract void SetProperties(Dictionary<string, object> properties);
    
        void Start (){
        }
	
        void Update () {
        }

        //TOPウォールとの衝突で動作開始
        void OnTriggerEnter2D(Collider2D other)
        {
            if (other.gameObject.tag == "TopWall")
            {
                _isActive = true;
            }
        }
    }
}
