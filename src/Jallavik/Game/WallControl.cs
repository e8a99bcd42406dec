/*
 * Places the top and bottom walls at the camera's vertical edges, relative to their parent. Each
 * wall's centre is set half the bottom wall's height below the top edge and the bottom edge
 * respectively, so the top wall sits inside the view and the bottom wall just outside it.
 */
using Jallavik.Utils;
using UnityEngine;

namespace Jallavik.Game
{
	public class WallControl : BaseMonoBehaviour
	{
        [SerializeField]
        GameObject bottomWall_;

        [SerializeField]
        GameObject topWall_;

		void Start ()
		{
            topWall_.transform.localPosition = new Vector3(
                topWall_.transform.localPosition.x,
                CameraController.MainCamera.orthographicSize - 0.5f *
                bottomWall_.GetComponent<SpriteRenderer>().bounds.size.y,
                topWall_.transform.localPosition.z);

			bottomWall_.transform.localPosition = new Vector3 (
                bottomWall_.transform.localPosition.x,
				-CameraController.MainCamera.orthographicSize - 0.5f *
                bottomWall_.GetComponent<SpriteRenderer>().bounds.size.y,
                bottomWall_.transform.localPosition.z);
		}

	}
}
