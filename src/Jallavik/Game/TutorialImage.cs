/*
 * When pressed, starts the game and destroys the image's parent object, taking the tutorial with
 * it.
 */
using UnityEngine;
using Jallavik.Utils;

namespace Jallavik.Game
{
    public class TutorialImage : MonoBehaviour
    {
		public TutorialImage()
		{
		}

		public void OnPress()
		{
			Debug.Log("TutorialImageTouch");
			GameController.StartGame();
			Destroy(transform.parent.gameObject);
		}
    }
}
