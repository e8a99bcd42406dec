/*
 * Provides a banner space of 100 as a read-only static value.
 */
using UnityEngine;

namespace Jallavik.Utils{
	public static class Const {
		private static readonly float _bannerScace = 100f;
		public static float BannerSpace{
			get{
				return _bannerScace;
			}
		}
	}
}
