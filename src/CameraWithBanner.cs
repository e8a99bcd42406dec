/*
 * In Awake, sets the attached camera's viewport rect to start at 0.1 of the screen height instead
 * of at the bottom.
 */
using UnityEngine;
using Jallavik.Utils;

/// <summary>
/// バナー表示しつつのこの画面サイズでのカメラ設定
/// </summary>
[RequireComponent(typeof(Camera))]
[ExecuteInEditMode]
public class CameraWithBanner : BaseMonoBehaviour {

	void Awake () {
		//ここの0.1は必要によって変更が必要
		//バナーで隠れる画面割合
		GetComponent<Camera>().rect = new Rect(new Vector2(0f, 0.1f), new Vector2(1f,1f));
	}
}
