/*
 * Keeps a game clock that runs at TimeScale and stops while paused. Each Update adds DeltaTime,
 * which is Unity's frame delta times TimeScale while active and zero otherwise. The pause and
 * resume callbacks toggle the active flag. Init must be called to start the clock from Unity's
 * current time with a scale of 1.
 */
using UnityEngine;
using Jallavik.Game;

namespace Jallavik.Utils{
	/// <summary>
	/// ゲームシーンの時間の加算、ポーズなどを行う。ゲーム内のみに適用させる用。
	/// </summary>
	public class GameTimeController : SingletonMonoBehaviour<GameTimeController>,GamePauseListener {
		[SerializeField]
		private bool _isActive;	//プロパティから書く
		[SerializeField]
		private float _timeScale;
		private float _currentTime;
		private float _deltaTime;
	
		public static bool IsActive{
			get{
				return Instance._isActive;
			}
			private set{
				Instance._isActive = value;
			}
		}
		
		public void OnPause(){
			IsActive = false;
		}
		
		public void OnResume(){
			IsActive = true;
		}
		
		public void OnStartGame(){
			
		}
		
		public static float TimeScale{
			get{
				return Instance._timeScale;
			}
			set{
				Instance._timeScale = value;
			}
		}
		
		public static float Time{
			get{
				return Instance._currentTime;
			}
		}
		
		public static float DeltaTime{
			get{
				if( Instance._isActive ){
					return UnityEngine.Time.deltaTime * TimeScale;
				}else{
					return 0f;
				}
			}
		}
		
		public static float RealTime{
			get{
				return UnityEngine.Time.realtimeSinceStartup;
			}
		}
		
		public static float RealDeltaTime{
			get{
				return UnityEngine.Time.deltaTime;
			}
		}

		public void Init(){
			// The clock starts from the time already elapsed in Unity, not from zero.
			_currentTime = UnityEngine.Time.time;
			TimeScale = 1;
			IsActive = true;
		}
		
		void Awake(){
		}
		
		void Update () {
			// With a scale of 0.5 at 60 fps, this adds about 0.0083 per frame, and nothing while
			// paused.
			_currentTime += DeltaTime;
		}
	}
}
