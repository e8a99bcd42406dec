using UnityEngine;

namespace Jallavik.Game
{
	/// <summary>
	/// 各アクションに紐づくメソッドを定義するインターフェイス
	/// </summary>
	public interface PlayerTrickAction {

		/// <summary>
		/// トリックアクション実行時に呼ばれるメソッド
		/// </summary>
		void ExecTrickAction();
	}
}
