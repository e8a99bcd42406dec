/*
 * On Start, each switcher asks its subclass which of two inspector sprites to show and puts that
 * sprite on the Image. If the chosen sprite is unset, the object is also deactivated. One subclass
 * picks sprite one when the game was cleared. The other picks it only for a failed game whose food
 * has a local count of exactly one.
 */
using UnityEngine;
using UnityEngine.UI;
using Jallavik.Data;
using Jallavik.Utils;

namespace Jallavik.GameResult{
	public abstract class SpriteSwitcher : BaseMonoBehaviour {
		[SerializeField]
		private Sprite _spriteOne;
		[SerializeField]
		private Sprite _spriteTwo;
		
		protected abstract bool IsSpriteOne();
		
		private void Start(){
			if( IsSpriteOne() ){
				if( _spriteOne == null ){
					gameObject.SetActive( false );
				}
				GetComponent<Image>().sprite = _spriteOne;
			}else{
				if( _spriteTwo == null ){
					gameObject.SetActive( false );
				}
				GetComponent<Image>().sprite = _spriteTwo;
			}
		}
	}
	
	/// <summary>
	/// リザルト画面の成功失敗画像を切り替える
	/// </summary>
	[RequireComponent(typeof(Image))]
	public class SpriteSwitcherByClear : SpriteSwitcher {
		protected override bool IsSpriteOne(){
			return GameResultRoot.IsCleared;
		}
	}

	public class SpriteSwitcherByNewBadge : SpriteSwitcher {
		protected override bool IsSpriteOne(){
			if(GameResultRoot.IsCleared){
				return false;
			}
			FoodData foodData = GameResultRoot.GetFood();
			if(foodData == null){
				return false;
			}
			LocalFoodData localFoodData = DataController.GetOneLocalFoodData(foodData.Id);
			// Picks sprite one only when the local count is exactly 1.
			return localFoodData.Count == 1;
		}
	}
}
