/*
 * Shows a sprite from a prefab as a child of this object, rescaled every frame to track the
 * CircleCollider2D radius.
 */
using UnityEngine;
using Jallavik.Data;

[RequireComponent (typeof(CircleCollider2D))]
public class ColliderVisualizer : MonoBehaviour 
{
	[SerializeField] SpriteRenderer _mockCollierCirclePrefab;
	Vector3 originLocalScale;

	SpriteRenderer _obj;
	/// <summary>
	/// Created on first access and kept for later calls.
	/// </summary>
	SpriteRenderer obj
	{ 	get 
		{ 
			if (_obj == null)
			{
				_obj = Instantiate (_mockCollierCirclePrefab);
				
			}
			return _obj;
		} 
	}

	void Awake ()
	{
		IsColliderVisible = DataController.GetPropertyFromMasterData (typeof(ColliderVisualizer), () => IsColliderVisible, true);
		obj.transform.SetParent (transform,false);
		originLocalScale = obj.transform.localScale;
		// Radius 1 gives 0.74 / 0.8 = 0.925 times the prefab's own scale.
		obj.transform.localScale = originLocalScale * 0.74f / 0.8f * GetComponent<CircleCollider2D> ().radius;

	}
	void Update ()
	{
		obj.transform.localScale = originLocalScale * 0.74f / 0.8f * GetComponent<CircleCollider2D> ().radius;
	}

	bool IsColliderVisible
	{
		get{ return obj.enabled;}
		set{ obj.enabled = value;}
	}


}
