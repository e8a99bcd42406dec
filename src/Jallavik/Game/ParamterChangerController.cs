/*
 * Closing destroys the parent object of this component, then resumes the game.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Jallavik.Game
{	public class ParamterChangerController : MonoBehaviour 
	{
		public void OnClickCloseButton ()
		{
			Destroy (this.transform.parent.gameObject);
			GameController.Resume ();
		}
	}
}
