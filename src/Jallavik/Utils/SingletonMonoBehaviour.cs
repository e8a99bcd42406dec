/*
 * Singleton base class whose Instance finds a scene object of type T on first access and caches
 * it. The cache is cleared when the object is destroyed.
 */
using UnityEngine;

namespace Jallavik.Utils{
	/// <summary>
	/// MonoBehaviourのシングルトン基底クラス
	/// 継承して使います。
	/// </summary>
	public class SingletonMonoBehaviour<T> : BaseMonoBehaviour
		where T : BaseMonoBehaviour {
		private static T instance;
		
		/// <summary>
		/// インスタンス
		/// Awakeかその後からアクセスして下さい。
		/// </summary>
		public static T Instance {
			get{
				if( instance == null ) {
					// When no T exists, logs an error and returns null, and the next access
					// searches again.
					instance = (T) FindObjectOfType( typeof(T) );
					
					if( instance == null ) {
						Debug.LogError( typeof(T) + "is nothing");
					}
				}
				return instance;
			}
		}
		
		public static bool IsExist(){
			// Searches the scene on each call and does not touch the cache.
			return FindObjectOfType( typeof(T) ) != null;
		}

		
		/// <summary>
		/// ゲーム終了時のこのオブジェクトの破棄
		/// </summary>
		void OnDestroy() {
			instance = null;
		}
	}
}
