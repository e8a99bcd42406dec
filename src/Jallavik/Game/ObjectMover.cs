/*
 * Declares one Move method that takes a Vector3 and returns nothing.
 */
using UnityEngine;

namespace Jallavik.Game
{
	public interface ObjectMover {
		void Move(Vector3 vec);
	}
}
