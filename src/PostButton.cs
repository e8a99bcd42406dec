using UnityEngine;
using UnityEngine.UI;
using Jallavik.Share;

public class PostButton : MonoBehaviour {

	private SNSConnector.SNSType snsType_;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public void ShareOnSns(){

		// Text is read from a Text component on a sibling named PostInputField, so that sibling
		// must exist under the same parent.
		string postText = transform.parent.FindChild("PostInputField").GetComponent<Text>().text;

		Debug.Log(postText);

		// snsType_ stays FACEBOOK, the enum's first value, until setSnsType is called.
		SNSConnector.Post(postText, snsType_);
	}
	
	public void setSnsType(SNSConnector.SNSType snsType){
		snsType_ = snsType;
	}
}
