using UnityEngine;

namespace Jallavik.Game
{
	/// <summary>
	/// Lets listeners react to game start as well as pause and resume.
	/// </summary>
	public interface GamePauseListener{
		
		/// <summary>
		/// ゲームがスタートしたときに呼ばれるメソッド
		/// </summary>
		void OnStartGame();

		/// <summary>
		/// ゲームがポーズされたときに通知されるメソッド
		/// </summary>
		void OnPause();

		/// <summary>
		/// ゲームが再開されたときに通知されるメソッド
		/// </summary>
		void OnResume();
	}
}
