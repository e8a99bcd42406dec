/*
 * Plain data holder carrying one gimmick's name, type, field position, raw properties and size,
 * filled by AreaData.Create from object records.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Jallavik.Game.Field
{
	/// <summary>
	/// ギミック生成に必要なパラメータのクラス
	/// </summary>
	public class GimmickParams
	{
		public string Name { get; set; }
		public GimmickType Type { get; set; }
		public Vector3 Position { get; set; }
		public Dictionary<string, object> Properties { get; set; }
		public float Width { get; set; }
		public float Height { get; set; }

	}
}
