using UnityEngine;
using System.Collections;
using Jallavik.Utils;

namespace Jallavik.Game
{
	/// <summary>
	/// プレイヤーのトリックアクションのトリガー
	/// </summary>
	[RequireComponent(typeof(PlayerTrickAction))]
	public class PlayerTrickActionTrigger : BaseMonoBehaviour
	{
		/// <summary>
		/// タップした時のプレイヤー移動を実行するクラス
		/// </summary>
		private PlayerTrickAction _trickAction;

		/// <summary>
		/// タップしたと見なせる時間
		/// </summary>
		[SerializeField]
		float TapMaxTime = 0.1f;

		/// <summary>
		/// タップしたと見なせる移動量
		/// </summary>
		[SerializeField]
		float MaxMoveDistance = 1.0f;

		// Use this for initialization
		void Awake ()
		{
			_trickAction = GetInterfaceComponent<PlayerTrickAction>();

		}

		// Update is called once per frame
		void Update ()
		{
			if (Input.GetMouseButtonDown (0))
			{
				// A new check starts on every press; each one ends on its own once time runs out
				// or the pointer moves too far.
				StartCoroutine(OnActionTap());
			}
		}

		/// <summary>
		/// 画面タップ時の処理をするコルーチン
		/// </summary>
		/// <returns>The action tap.</returns>
		IEnumerator OnActionTap()
		{
			var startTime = Time.time;
			var originPosition = Input.mousePosition;
			// A touch counts as a tap only if it is released within TapMaxTime seconds (0.1 by
			// default) and moves less than MaxMoveDistance screen pixels.
			while (Time.time - startTime < TapMaxTime
				&& Vector3.Distance(Input.mousePosition, originPosition) <  MaxMoveDistance)
			{
				// Waiting one frame first means a release on the same frame as the press is never
				// seen as a tap.
				yield return null;
				if (Input.GetMouseButtonUp(0))
				{
					_trickAction.ExecTrickAction();
					yield break;
				}
			}
		}
	}
}
