/*
 * Drives the player's 2D physics body and its effects. Awake reads the tuning values from master
 * data. Move turns drag vectors into force with a speed cap. ExecTrickAction runs a shaking trick
 * that blocks movement and then grants a bonus. Pause and resume save and restore velocity. The
 * clear and game-over paths animate the player with tweens. Move checks the trick and clear flags
 * before applying any force.
 */
using UnityEngine;
using System.Collections;
using Jallavik.Utils;
using Jallavik.Data;
using System.Linq;
using System.Linq.Expressions;
using System;

namespace Jallavik.Game
{
    /// <summary>
    /// プレイヤー
    /// </summary>
    public class RigidPlayer : BaseMonoBehaviour, GamePauseListener, ObjectMover, PlayerTrickAction
    {
        /// <summary>
        /// エリアクリア時の移動にかかる時間
        /// </summary>
        public const float CLEAR_MOVE_EFFECT_TIME = 1.0f;

		/// <summary>
		/// TrickActionを実行中かどうか
		/// </summary>
		private bool _isExecTrickAction;

        /// <summary>
        /// ポーズ時点での速度
        /// </summary>
		private Vector2 _velocityOnPause;
		private bool isExcutingClearEffect_;

        /// <summary>
        /// This is an Inspector toggle: checking it at runtime disables the collider and calls
        /// GameController.GameClear once, then unchecks itself.
        /// </summary>
        [SerializeField]
        private bool _test;

		/// <summary>
		/// Rigidbody2DのDragに対応
		/// </summary>
		/// <value>The linear dragger.</value>
		public float LinearDragger
		{
			get
			{
				return GetComponent<Rigidbody2D>().drag;
			}
			set
			{
				GetComponent<Rigidbody2D>().drag = value;
			}
		}

		/// <summary>
		/// 移動に対する力
		/// </summary>
		public float Force
		{
			get;
			set;
		}

		/// <summary>
		/// 最大速度
		/// </summary>
		public float MaxVelocity
		{
			get;
			set;
		}

		public float PlayerScale
		{
			get { return transform.localScale.x; }
			// Sets the same scale on x and y with z fixed at 1; the getter reports only x.
			set { transform.localScale = new Vector3(value, value, 1.0f); }
		}

		void Awake()
		{
			// Tuning values are loaded in Awake, before Start registers this player with
			// GameController.
			Init();
		}

		void Start()
		{
			GameController.SetPlayer(this);
		}

		void Init()
		{
			// load json data
			this.PlayerScale = DataController.GetPropertyFromMasterData(typeof(RigidPlayer), () => PlayerScale, 0.66f);
			// Each lookup falls back to its default when master data has no value, for example
			// drag 3, force 250 and maximum speed 35.
			this.LinearDragger = DataController.GetPropertyFromMasterData(typeof(RigidPlayer), () => LinearDragger, 3.0f);
			this.Force = DataController.GetPropertyFromMasterData(typeof(RigidPlayer), () => Force, 250.0f);
			this.MaxVelocity = DataController.GetPropertyFromMasterData(typeof(RigidPlayer), () => MaxVelocity, 35.0f);
			this.ActionTime = DataController.GetPropertyFromMasterData(typeof(RigidPlayer), () => ActionTime, 0.5f);
		}

		/// <summary>
		/// プレイヤーを動かす
		/// </summary>
		/// <param name="vec">移動ベクトル</param>
		public void Move(Vector3 vec)
		{
			// TrickActionを実行中は動かない
			if (_isExecTrickAction)
			{
				return;
			}

			// Input is dropped during a trick, during the clear effect, outside Play status, or
			// while the component is inactive or disabled.
			if(isExcutingClearEffect_) return;

			// ゲームが再生中でなればサぽーとしない
			if (GameController.Status != GameStatus.Play || !isActiveAndEnabled)
			{
				return;
			}

			var rigidbody2D = GetComponent<Rigidbody2D>();

			// 力を加える
			rigidbody2D.AddForce(new Vector2(vec.x * Force, vec.y * Force));

			// 速度を調整
			if (rigidbody2D.velocity.magnitude >= MaxVelocity)
			{
				// Rescales velocity to exactly MaxVelocity while keeping its direction: a speed of
				// 50 with a cap of 35 is multiplied by 0.7.
				rigidbody2D.velocity =
					rigidbody2D.velocity * MaxVelocity / rigidbody2D.velocity.magnitude;
			}
		}

		/// <summary>
		/// トリックアクションの時間
		/// </summary>
		public float ActionTime
		{
			get;
			set;
		}

		/// <summary>
		/// トリックアクションを実行
		/// </summary>
		public void ExecTrickAction()
		{
			// 実行済みなら実行しない
			if (_isExecTrickAction)
			{
				return;
			}

			// StartCoroutine runs the coroutine up to its first yield at once, so the flag is
			// already set and a second call in the same frame is rejected.
			StartCoroutine(ExecTrickActionImpl());
		}

		/// <summary>
		/// トリックアクションを実行する実データ
		/// </summary>
		/// <returns>The trick action impl.</returns>
		IEnumerator ExecTrickActionImpl()
		{
			// 実行中フラグを立てる
			_isExecTrickAction = true;

			// Waits for the whole shake to end, then awards 5 bonus points through GameController
			// before clearing the flag.
			yield return StartCoroutine(TrickAction(ActionTime));
			GameController.SuccessBonus(5);

			// 実行中フラグを下す
			_isExecTrickAction = false;
		}

		/// <summary>
		/// トリックアクションの実データ
		/// </summary>
		/// <returns>The action.</returns>
		/// <param name="actionTime">Action time.</param>
		IEnumerator TrickAction (float actionTime)
		{
			// 現在位置を保存
			var originPosition = transform.position;

			// Elapsed time is measured in real time from startTime and refreshed only during Play,
			// so time spent paused still counts once play resumes.
			var startTime = GameTimeController.RealTime;
			var elapsedTime = GameTimeController.RealTime - startTime;

			// 時間経過がactionTimeまで続ける (ゲーム中なら)
			while (elapsedTime < actionTime)
			{
				// ゲーム再生中なら時間を計り実行
				if (GameController.Status == GameStatus.Play)
				{
					// 経過時間の計算
					elapsedTime = GameTimeController.RealTime - startTime;

					// 経過時間の割合から揺れの大きさを決める
					var percentage = Mathf.Min (1.0f, elapsedTime / actionTime);
					// The shake shrinks linearly: at 0.25 s of a 0.5 s action, weight is 0.5, so
					// each axis jitters within ±0.1.
					var weight = 1.0f - percentage;

					// Each offset is taken from the saved origin, not added to the last one, and
					// the player is put back at the origin when the loop ends.
					transform.position = originPosition
						+ new Vector3(
							UnityEngine.Random.Range(-0.2f, 0.2f) * weight,
							UnityEngine.Random.Range(-0.2f, 0.2f) * weight,
							0.0f);

					yield return null;
				}
				else
				{
					yield return null;
				}
			}

			// 元の位置に戻す
			transform.position = originPosition;
		}

		/// <summary>
		/// ゲームスタート
		/// </summary>
		public void OnStartGame()
		{

		}

		/// <summary>
		/// ポーズ時の処理
		/// </summary>
		public void OnPause()
		{
			// 動きを止める
			var rigidbody = GetComponent<Rigidbody2D> ();
			_velocityOnPause = rigidbody.velocity;
			rigidbody.velocity = Vector2.zero;
		}

		/// <summary>
		/// ゲーム再開なときの処理
		/// </summary>
		public void OnResume()
		{
			// 動きを戻す
			var rigidbody = GetComponent<Rigidbody2D> ();
			rigidbody.velocity = _velocityOnPause;
		}

		/// <summary>
		/// エリアクリア時の合体演出
		/// </summary>
		/// <param name="targetPosition">Target position.</param>
		public void ExecClearEffect(Vector3 targetPosition)
		{
			// With target x 3 and local x 1, the first tween heads to local (2, -14.5, current z).
			// The second tween, delayed 0.5 s, then moves to targetPosition in world space.
			Vector3 pos = new Vector3 (targetPosition.x - this.transform.localPosition.x, -14.5f, this.transform.localPosition.z);

			// Blocks dragging and new tricks for the rest of the effect; neither flag is reset
			// here, and the clear flag holds even when a running trick resets the trick flag.
			_isExecTrickAction= true;
			isExcutingClearEffect_ = true;

			// boltのエフェクト
			iTweenForGame.MoveTo(this.gameObject, 
				iTweenForGame.Hash("time", 0.5f, "position", pos, "islocal", true));

			// エリア側に移動
			iTweenForGame.MoveTo(this.gameObject, 
				iTweenForGame.Hash("delay",0.5f, "time", 0.5f, "position", targetPosition, "islocal", false));


			// 合体後のエフェクト
			StartCoroutine(FadeOut());
		}

		/// <summary>
		/// 自分の画像を消す
		/// </summary>
		/// <returns>The out.</returns>
		IEnumerator FadeOut()
		{
			// The fade starts 0.8 s in, so with CLEAR_MOVE_EFFECT_TIME 1.0, alpha falls from 1 to
			// 0 over the last 0.2 s; 0.1 s into the fade, alpha is 0.5.
			yield return new WaitForSeconds(0.8f);

			var startTime = Time.time;
			var elapsedRatio = 0.0f;

			var image = GetComponentInChildren<SpriteRenderer>();
			var col = image.color;
			while (elapsedRatio < 1.0f)
			{
				col.a = 1.0f - elapsedRatio;
				image.color = col;

				elapsedRatio = (Time.time - startTime) / (CLEAR_MOVE_EFFECT_TIME - 0.8f);

				yield return null;
			}

			// Alpha is forced to exactly 0 because the loop's last write used a ratio taken before
			// it reached 1.
			col.a = 0.0f;
			image.color = col;
		}

		/// <summary>
		/// ゲームオーバーの時のアクション
		/// </summary>
		public void GameOverAction()
		{
			Debug.Log ("---------------------------------------GameOverActionStart");

			// Disabling the circle collider stops collisions while the player spins and flies off.
			gameObject.GetComponent<CircleCollider2D>().enabled = false;

			Debug.Log ("---------------------------------------GameOverActionTriggerOn");

			// Integer Random.Range excludes its maximum, so each axis gets a value from 20 to 39
			// and a sign from a 0-or-1 roll: 27 with a roll of 0 gives x = -27.
			float directionX = UnityEngine.Random.Range(20, 40);
			if (UnityEngine.Random.Range(0, 2) == 0) directionX *= -1;
			float directionY = UnityEngine.Random.Range(20, 40);
			if (UnityEngine.Random.Range(0, 2) == 0) directionY *= -1;

			Debug.Log ("---------------------------------------GameOverActionDirection");

			//回す
			iTweenForGame.ShakeRotation(this.gameObject, 
				iTweenForGame.Hash("z", 360.0f, "ignoretimescale", true,"time", 5.0f));

			//動かす
			iTweenForGame.MoveTo(this.gameObject, 
				iTweenForGame.Hash("x", directionX, "y", directionY, "ignoretimescale", true,
					"time", 3.0f, "easetype", iTweenForGame.EaseType.linear));

			Debug.Log ("---------------------------------------GameOverActionEnd");
		}

		void Update()
		{
            if (_test)
            {
                _test = false;
                gameObject.GetComponent<CircleCollider2D>().enabled = false;
                GameController.GameClear();
            }

		}
    }
}
