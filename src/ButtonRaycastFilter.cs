/*
 * Limits the pointer positions that count as hits on this Button to a box of halfWidth by
 * halfHeight either side of the object's screen position as seen by the event camera.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonRaycastFilter : Button, ICanvasRaycastFilter
{
	[SerializeField]
	private float halfHeight = 30f;
	[SerializeField]
	private float halfWidth = 70f;

	public bool IsRaycastLocationValid( Vector2 sp, Camera eventCamera )
	{
		Vector3 sp3D = eventCamera.WorldToScreenPoint( transform.position );
		return (sp3D.x - halfWidth < sp.x && sp.x < sp3D.x + halfWidth)
			&& (sp3D.y - halfHeight < sp.y && sp.y < sp3D.y + halfHeight);
	}
}
