/*
 * Carries the food data for one gimmick, loaded by index in Init, and reports itself to
 * GameController when an object tagged Player enters its trigger. Leaving a GimmickDestroyer
 * trigger destroys it.
 */
using Jallavik.Utils;
using Jallavik.Data;
using Jallavik;
using UnityEngine;

namespace Jallavik.Game.Field
{
    public class Gimmick : BaseMonoBehaviour
    {
        public FoodData Food { get; private set; } 

        public void Init(int areaDataFileImageIndex)
        {
            Food = DataController.GetOneFoodData(areaDataFileImageIndex);
        }

        //ギミックへの衝突判定
        void OnTriggerEnter2D(Collider2D other)
        {
            if (other.gameObject.tag == "Player")
            {
                //当たったらコントローラーへ知らせる
                GameController.OnCollisionWithGimmick(this);
            }
        }

        //ギミックの画面外への侵出判定
        void OnTriggerExit2D(Collider2D other)
        {
            if (other.gameObject.tag == "GimmickDestroyer")
            {
                Destroy(base.gameObject);
            }
        }
    }
}
