/*
 * Turns a hex color string into a Unity Color. It takes "RRGGBB" or "RRGGBBAA" with no leading #,
 * so "FF8000" gives (1, about 0.502, 0, 1).
 */
using System.Linq.Expressions;
using UnityEngine;

namespace Jallavik.Data
{
	public static class DataPaser
	{
		/**************************************************/
		/* 文字列カラーをColor型へ変換			                  */
		/**************************************************/
		public static Color ParseColor(string item)
		{
			int r = int.Parse(item.Substring(0, 2), System.Globalization.NumberStyles.HexNumber);
			int g = int.Parse(item.Substring(2, 2), System.Globalization.NumberStyles.HexNumber);
			int b = int.Parse(item.Substring(4, 2), System.Globalization.NumberStyles.HexNumber);
			int a = 255;
			
			// Any length other than 8 keeps full alpha; input under 6 characters makes Substring
			// throw.
			if (item.Length == 8) {
				a = int.Parse(item.Substring(6, 2), System.Globalization.NumberStyles.HexNumber);
			}
			
			return new Color (r / 255.0f, g / 255.0f, b / 255.0f, a / 255.0f); 
		}
	}

}
