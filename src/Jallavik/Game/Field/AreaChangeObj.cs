/*
 * When a 2D trigger contact with an object tagged "TopWall" begins, advances the field's current
 * area number.
 */
using UnityEngine;
using Jallavik.Utils;

namespace Jallavik.Game.Field
{
	public class AreaChangeObj : BaseMonoBehaviour
	{

		public AreaChangeObj()
		{
		}

		void Start()
		{
		}

		void Update()
		{
		}

		void OnTriggerEnter2D(Collider2D other)
		{
			if (other.gameObject.tag == "TopWall")
			{
				Field.Instance.IncCurrentAreaNum();
			}

		}
	}
}
