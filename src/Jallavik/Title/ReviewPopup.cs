/*
 * Instantiates the review panel prefab from Resources, optionally under a given parent. The prefab
 * loads when the static field is first initialized, and Start loads it again if that first load
 * returned null.
 */
using UnityEngine;
namespace Jallavik.Title
{
	public class ReviewPopup : Jallavik.Utils.BaseMonoBehaviour
	{
        public ReviewPopup() {}
        private static string PATH = "Prefabs/Review/ReviewPanel";
        private static GameObject prefab_ = Resources.Load(PATH) as GameObject;
        private int InsentiveScore {get;set;}

        void Start() {
            if (prefab_ == null) prefab_ = Resources.Load(PATH) as GameObject;
        }
        public static void OpenReviewPopup (Transform parentTransform = null) {
            if (prefab_ != null) {
                var go = GameObject.Instantiate(prefab_);
                if (parentTransform != null) {
                    // SetParent keeps the world position by default.
                    go.transform.SetParent(parentTransform);
                }
            } else {
                Debug.Log("nullった");
            }
        }
    }
}
