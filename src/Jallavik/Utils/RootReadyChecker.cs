/*
 * Declares one check that tells whether the application data is ready.
 */
using UnityEngine;

namespace Jallavik.Utils{
	/// <summary>
	/// Unityに直接持たせても問題のないメソッドについて定義したインタフェース。
	/// </summary>
	public interface RootReadyChecker {
		bool IsReadyApplicationData();
	}
}
