/*
 * When the object wakes, fills the required Text component on the same object with the review text
 * from GameData.
 */
using UnityEngine;
using UnityEngine.UI;
using Jallavik.Utils;

namespace Jallavik.Data
{
	[RequireComponent(typeof(Text))]
	public class ReviewTextAccessor : BaseMonoBehaviour
	{
        void Awake () {
            Text text = GetComponent<Text>();
            text.text = GameData.GetReviewText();
        }
    }
}
