/*
 * Declares one method that moves something automatically by a scroll vector.
 */
using UnityEngine;

namespace Jallavik.Game{
	public interface AutoMover {
		void AutoMoveByScroll(Vector3 vec);
	}
}
