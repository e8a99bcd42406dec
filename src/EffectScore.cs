using UnityEngine;
using UnityEngine.UI;

public class EffectScore : MonoBehaviour {

	// 追跡するオブジェクト
	Transform _tracingTarget;
	// 追跡するオブジェクトからの相対位置
	Vector3 _offset;

	/// <summary>
	/// 追跡するオブジェクトを設定する
	/// </summary>
	/// <param name="obj">Object.</param>
	/// <param name="offset">Offset.</param>
	/// <param name="lifeTime">Life time.</param>
	public void SetTracingTarget(Transform obj, Vector3 offset, float lifeTime)
	{
		_tracingTarget = obj;
		_offset = offset;

		// The lifetime destroys the parent object, so this component must sit under a parent.
		Destroy(transform.parent.gameObject, lifeTime);
	}
	
	// Update is called once per frame
	void Update () {

		if (_tracingTarget != null)
		{
			// Follows the target only while it exists; after the target is destroyed, the text
			// stays where it last was.
			transform.position = _tracingTarget.position + _offset;
		}
	}


	void ChagneAlpha( float alpha ) {
		var text	= this.GetComponent<Text>();
		Color newColor	= text.color;
		newColor.a		= alpha;
		text.color= newColor;
	}
}
