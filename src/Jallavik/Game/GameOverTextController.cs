/*
 * Plays the game-over effect. Awake loads the effect prefab into a static field, and the static
 * Execute plays a sound, spawns the prefab above the player, then fades it out while lifting it
 * over EFFECT_TIME.
 */
using UnityEngine;
using Jallavik.Sound;


namespace Jallavik.Game{
public class GameOverTextController:Utils.BaseMonoBehaviour {


		public GameOverTextController(){}

		/// <summary>
		/// executeTime is 0.05 + 1.0 = 1.05 seconds; GameOverCanvasEvent waits this long before
		/// starting its black fade.
		/// </summary>
		public const float executeTime = CREATE_TIME + EFFECT_TIME;
		private const float TARGET_POSITION_OFFSET = 1.0f;
		private const float TARGET_POSITION_UP = 1.0f;
		private const float CREATE_TIME = 0.05f; // プレハブを設置するまでの時間
		private const float EFFECT_TIME = 1.0f; // エフェクトの再生時間（秒）

		/// <summary>
		/// The field is static so Execute needs no instance, but it stays null until some
		/// instance's Awake has run.
		/// </summary>
		private static GameObject prefab_; // ゲームオーバーエフェクトのプレハブ


		private static readonly string PATH = "Prefabs/Game/Ef_GameOver";

		// プレハブを読み込む
		void Awake()
		{
			prefab_ = Resources.Load<GameObject>(PATH);

		}

		// ゲームオーバーエフェクトを実行する
		public static void Execute()
		{
			Debug.Log("GameOverTextControllerExecute");

			// If the prefab isn't loaded yet, Execute only logs and shows nothing.
			if(prefab_ != null){

				SoundManager.Instance.PlaySE(SEManager.SeConst.Oh);


			    // プレハブからゲームオブジェクトを作成する
			    GameObject effect = GameObject.Instantiate(prefab_);
			    effect.transform.position = GameController.Player.transform.position;
				// Raises the spawn point TARGET_POSITION_OFFSET (1 unit) above the player's
				// position, in the effect's own local axes.
				effect.transform.Translate (0,TARGET_POSITION_OFFSET,0);


				// エフェクトを透明にしていく
				iTweenForGame.FadeTo(effect,
					iTweenForGame.Hash("time", EFFECT_TIME, "alpha", 0f,
						"easetype", iTweenForGame.EaseType.linear, "ignoretimescale", true));

				// 少し上に移動する
				iTweenForGame.MoveTo (effect,
					iTweenForGame.Hash ("time", EFFECT_TIME, "position", effect.transform.position + Vector3.up*TARGET_POSITION_UP, 
						"easetype", iTweenForGame.EaseType.easeOutQuart, "ignoretimescale", true));

			}
			else{Debug.Log("GameOverTextControllernullった");}
		}

}

}
