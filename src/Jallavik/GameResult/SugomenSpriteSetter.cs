/*
 * On the result screen, when the game was not cleared, sets the Image sprite from the serialized
 * array using the food's id. A cleared game removes this component, and a missing food leaves the
 * sprite as it was.
 */
using UnityEngine;
using UnityEngine.UI;
using Jallavik.Data;
using Jallavik.Utils;

namespace Jallavik.GameResult {
	[RequireComponent(typeof(Image))]
	public class SugomenSpriteSetter : MonoBehaviour {
		[SerializeField]
		private Sprite[] _resources;

		private void Start() {
			//ゲームクリアしてたらやらない
			if(GameResultRoot.IsCleared) {
				Destroy(this);
				return;
			}
			FoodData foodData = GameResultRoot.GetFood();

			if(foodData == null){
				Debug.Log("foodがnull");
				return ;
			}

			GetComponent<Image>().sprite = GetSpriteById(foodData.Id);
		}

		private Sprite GetSpriteByName(string name) {
			string path = "Textures/Sugomen/ra-men_" + name;
			Sprite sprite = Resources.Load<Sprite>(path);
			if(sprite == null) { 
				Debug.LogError("存在しません。 \"" + path + "\""); 
			}
			
			return sprite;
		}

		private Sprite GetSpriteById(int id) {
			// Ids start at 1, so id 3 reads _resources[2].
			int index = id - 1;
			return _resources[index];
		}
	}
}
