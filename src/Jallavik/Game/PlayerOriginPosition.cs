using UnityEngine;
using Jallavik.Utils;


namespace Jallavik.Game
{
	/// <summary>
	/// プレイヤーを開始時に set する位置
	/// </summary>
    public class PlayerOriginPosition : BaseMonoBehaviour
	{
		// Use this for initialization
		void Start () {
			// Runs in Start, so GameController.Player must already be set; the player registers
			// itself in its own Start, which makes the relative order matter.
			GameController.Player.transform.position = transform.position;
		}
	}
}
