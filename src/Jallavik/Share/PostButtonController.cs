/*
 * Shows an editable share popup. CreateInstance instantiates a cached prefab, stores the SNS type
 * and close callback, and puts the default text in its input field. The share button posts the
 * edited text through SNSConnector.PostExec and destroys the popup, and closing it runs the
 * callback first.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Jallavik.Share;

namespace Jallavik.Share{
public class PostButtonController : MonoBehaviour {
	
	private SNSConnector.SNSType _snsType;

	/// <summary>
	/// Loaded from Resources on the first call and reused by every later popup.
	/// </summary>
	private static PostButtonController _prefab;

	private Action _callbackClose;
	
	// Input Text Object
	private InputField inputField ;
	// Use this for initialization
	public static void CreateInstance( SNSConnector.SNSType type, string defaultText = "", Action _callbackClose = null)
	{
		if(_prefab == null){
			_prefab = Resources.Load<PostButtonController>("Prefabs/SharePopup/PostPouupAndroid");
		}
		
		PostButtonController obj = Instantiate(_prefab);
				
		obj._snsType = type;
		obj._callbackClose = _callbackClose;
		
		// インスタンス作って、
		obj.inputField = obj.GetComponentInChildren<InputField>();
				
		// defaultText をテキストに突っ込む
		obj.inputField.text = defaultText;
	}
	
	/// <summary>
	/// 入力されたテキストで SNS に投稿する
	/// </summary>
	public void ShareOnSns(){
		SNSConnector.PostExec(inputField.text, _snsType);
		Destroy(gameObject);
	}

	/// <summary>
	/// The close callback runs only here and not after ShareOnSns.
	/// </summary>
	public void OnClose(){
		if(_callbackClose != null){
			_callbackClose();
		}
		Destroy(gameObject);
	}
}
}
