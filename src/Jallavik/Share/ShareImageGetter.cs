/*
 * On Start, shows the texture from SNSConnector.GetTexture on the RawImage and, while
 * isSetNativeSize is on, resizes the RawImage to the texture's size.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Jallavik.Share{
	/// <summary>
	/// 共有から画像を取ってくる
	/// RawImageの子に置く為、textureとして現状処理
	/// </summary>
	[RequireComponent(typeof(RawImage))]
	public class ShareImageGetter : MonoBehaviour {
		[SerializeField]
		private bool isSetNativeSize = true;
		
		void Start(){
			Texture2D tex = SNSConnector.GetTexture();
			RawImage rawImage = GetComponent<RawImage>();
			rawImage.texture = tex;
			
			if(isSetNativeSize){
				rawImage.SetNativeSize();
			}
		}
	}
}
