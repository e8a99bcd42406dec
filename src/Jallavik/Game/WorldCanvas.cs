using UnityEngine;
using Jallavik.Utils;

namespace Jallavik.Game
{
/// <summary>
/// ワールドキャンバスにカメラを乗せる
/// </summary>
[RequireComponent(typeof(Canvas))]
public class WorldCanvas : BaseMonoBehaviour
{
	// Use this for initialization
	void Start()
	{
		// カメラを設定する
		GetComponent<Canvas>().worldCamera = CameraController.MainCamera;
	}
}
}
