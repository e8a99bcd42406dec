/*
 * Waits for the game-over text effect to finish, then fades the first child Image to opaque black
 * over several frames, and sets the public isFadeComplete_ flag once the fade has finished.
 */
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;
using UnityEngine;
using Jallavik.Utils;
using Jallavik.Game;

public class GameOverCanvasEvent  : BaseMonoBehaviour{

	// 遷移
	public bool isFadeComplete_ = false;
    
 	public IEnumerator BlackFade() {

		isFadeComplete_ = false;
		// Waits GameOverTextController.executeTime, so the fade begins after the game-over effect
		// ends.
		yield return new WaitForSeconds(GameOverTextController.executeTime);

		Image panel = this.GetComponentInChildren<Image>();

	
		while (true) {
			
			if(panel.color.a < 1.0f){

				// Each frame adds 0.08 alpha and resets the colour to black, so a panel starting
				// at alpha 0 passes 1 after 13 frames.
				panel.color = new Color( 0f, 0f, 0f, panel.color.a + 0.08f );
			}
			else{break;}
			
			yield return null ;
		}

		isFadeComplete_ = true;
	}
}
