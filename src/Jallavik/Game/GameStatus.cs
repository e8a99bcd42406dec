using UnityEngine;

namespace Jallavik.Game
{
	/// <summary>
	/// Ready comes before the first Play, and Play and Pause then alternate.
	/// </summary>
	public enum GameStatus{
		
		/// <summary>
		/// Initialized status
		/// </summary>
		Ready,
		
		/// <summary>
		/// 動いている
		/// </summary>
		Play,
		
		/// <summary>
		/// 静止している
		/// </summary>
		Pause
	};
}
