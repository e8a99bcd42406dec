/*
 * Instantiates configured prefabs from a coroutine started in Awake, after waiting for the scene
 * root to report its application data ready unless isImmidiately is set. Transforms in
 * childObjects become children of this object. Entries in objects stay at the scene root.
 * childUIObjects are parented while keeping their local layout.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Jallavik.Utils{
	/// <summary>
	/// Prefabをシーンに追加で生成する
	/// </summary>
	public class PrefabGetter : Jallavik.Utils.BaseMonoBehaviour {
		[SerializeField]
		[Header("Dataが揃うのをまたずに実行する場合はtrue")]
		private bool isImmidiately = false;
		
		[Header("子オブジェクトとして生成")]
		public Transform[] childObjects;
		
		[Header("ルートに生成")]
		public GameObject[] objects;
		
		[Header("UIをこオブジェクトとして生成")]
		public GameObject[] childUIObjects;
		
		void Awake () {
			StartCoroutine( Init() );
		}

		private IEnumerator Init(){
			List<RootReadyChecker> rootReadyCheckers = FindObjectsOfInterface<RootReadyChecker>();
			RootReadyChecker rootReadyChecker = null;
			
			if(rootReadyCheckers != null && rootReadyCheckers.Count > 0){
				// Only the first ready checker found is waited on; with none, the instances are
				// created at once.
				rootReadyChecker = rootReadyCheckers[0];
			}
			
			//ルートシーンが準備できるまで待つ
			while( !isImmidiately && rootReadyChecker != null && !rootReadyChecker.IsReadyApplicationData() ) { 
				yield return null;
			}

			foreach( Transform obj in childObjects ){
				Transform t = Instantiate(obj);
				if( t == null ){
					Debug.LogError("オブジェクトが取得できませんでした");
				}
				// Runs even when the error above was logged.
				t.SetParent( transform );
			}
			
			foreach( GameObject obj in objects ){
				Instantiate(obj);
			}
			
			foreach( GameObject obj in childUIObjects ){
				GameObject t = Instantiate(obj);
				// Passing false keeps the prefab's local position and scale, as a RectTransform
				// needs under a Canvas.
				t.transform.SetParent( transform, false );
			}	
		}
	}
}
