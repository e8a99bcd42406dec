/*
 * Moves every AutoMover found at Start upward each frame by speed times
 * GameTimeController.DeltaTime.
 */
using System.Collections.Generic;
using UnityEngine;
using Jallavik.Utils;

namespace Jallavik.Game
{
	public class ControllerParams
	{
		public float autoScrollSpeed = 2.0f;

		public float ScrollSpeed
		{
			get
			{
				return autoScrollSpeed;
			}
			set
			{
				autoScrollSpeed = value;
			}
		}
	}

	public class ScrollController : BaseMonoBehaviour
	{
		private List<AutoMover> autoMovers;

		[SerializeField]
		ControllerParams _controllerParams = new ControllerParams();

		public ScrollController()
		{
		}

		void Start()
		{
			// Collected once, so movers created after Start are never scrolled.
			autoMovers = FindObjectsOfInterface<AutoMover>();
		}

		void Update()
		{
			ScrollMovers();
		}

		public ControllerParams GetParams()
		{
			// Returns a copy, so callers cannot change the live scroll speed.
			return new ControllerParams() { ScrollSpeed = _controllerParams.ScrollSpeed };
		}

		private void ScrollMovers()
		{
			foreach(AutoMover autoMover in autoMovers){
				// With speed 2 and a delta of 0.016, each mover shifts 0.032 units up.
				autoMover.AutoMoveByScroll(Vector3.up * _controllerParams.autoScrollSpeed * GameTimeController.DeltaTime);
			}
		}
	}
}
