/*
 * Base for each scene's root singleton. It reports ready once the application data is initialized,
 * and it drives scene changes through a shared SceneController. Awake starts NoDestroyRoot's data
 * initialization with a readiness callback when no NoDestroyRoot exists yet; otherwise it marks
 * itself ready at once. Other components poll IsReadyApplicationData before they go on. Subclasses
 * supply the current scene, the target scene and whether a move is allowed.
 */
using System;
using Jallavik.Data;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Jallavik.Utils{
	/// <summary>
	/// それぞれのシーン上に置かれるルートオブジェクト
	/// シーン固有の補助機能を提供します
	/// </summary>
	public abstract class SceneRoot<T> : SingletonMonoBehaviour<T>, RootReadyChecker 
		where T : SceneRoot<T> {
		/// <summary>
		/// Static in a generic class, so each subclass type caches its own controller.
		/// </summary>
		private static SceneController _sceneController;
		private bool _isReady = false;	//準備完了時にtrueになる
		
		/// <summary>
	/// 現在のシーンが何かを取得する
	/// </summary>
		/// <returns>The current scene.</returns>
		protected abstract SceneController.Scene GetCurrentScene();
		/// <summary>
/// 可能かを取得する
/// </summary>
		/// <returns><c>true</c>, if move was caned, <c>false</c> otherwise.</returns>
		/// <param name="destination">Destination.</param>
		protected abstract bool CanMove( SceneController.Scene destination );
		/// <summary>
		/// 遷移先のシーンを返す
		/// </summary>
		/// <returns>The target scene.</returns>
		protected abstract SceneController.Scene GetTargetScene();
		
		private static SceneController Controller{
			get{
				// Looked up on first use and then reused; it is looked up again whenever it is
				// null.
				if( _sceneController == null ) {
					_sceneController = FindObjectOfType<SceneController>();
				}
				return _sceneController;
			}
		}
		
		protected void OnCompleteInitApplicaionData(){
			_isReady = true;
		}

		protected void Awake(){
			if(!NoDestroyRoot.IsExist()){
				NoDestroyRoot.InitApplicationData( OnCompleteInitApplicaionData );
			}else{
				OnCompleteInitApplicaionData();
			}
		}
		
		public bool IsReadyApplicationData(){
			return _isReady;
		}
		
		/// <summary>
		/// Asks the subclass for the target and checks CanMove against it. If allowed, it hands the
		/// current scene and this root's GameObject to the controller; a refused move only logs an
		/// error.
		/// </summary>
		protected static void MoveScene( bool isAdditive = false, Action callback = null, float interval = 0.5f ){
			SceneController.Scene scene = Instance.GetTargetScene();

			if( Instance.CanMove( scene ) ){
				Debug.Log ( "go " + scene.GetSceneName() );
				Controller.MoveScene( Instance.GetCurrentScene(), Instance.gameObject, scene, interval, isAdditive, callback );
			}else{
				Debug.LogError( "シーン遷移失敗" );
			}
		}
	}
}
