/*
 * Numbers each gimmick kind: 1 to 8 in sequence, while WALL is 0x10.
 */
using UnityEngine;

namespace Jallavik.Game.Field
{
	public enum GimmickType{
		NONE			 = 0,
		ROTATION		 = 0x1,
		ROTATION3D		 = 0x2,
		HORIZONTAL_ONCE  = 0x3,
		HORIZONTAL		 = 0x4,
		VERTICAL_ONCE	 = 0x5,
		VERTICAL		 = 0x6,
		AGENT			 = 0x7,
		MISSILE			 = 0x8,
		WALL			 = 0x10,
	};
}
