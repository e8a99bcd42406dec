using UnityEngine;
using Jallavik.Utils;

namespace Jallavik.Game
{
	/// <summary>
	/// シェア用ポップアップ
	/// </summary>
	public class SharePopup : BaseMonoBehaviour {

	}

}
