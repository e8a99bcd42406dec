/*
 * Spawns a copy of a background prefab, loaded once into a static field, sized to a fixed width
 * and the given height and tinted.
 */
using Jallavik.Utils;
using UnityEngine;

namespace Jallavik.Game
{
    public class BackgroundCreater : BaseMonoBehaviour
    {
        const float WIDTH = 25.23f;
        const float WIDTH_TILE_NUM = 3f;

		public BackgroundCreater()
		{
		}
        static ScaleSetterWithTilingTexture _prefab = Resources.Load<ScaleSetterWithTilingTexture>("Prefabs/Game/background");

        public static GameObject CreateBackground(float height, Color color)
        {
            var bg = Instantiate(_prefab);
            // Vertical tiling grows with height, so a height of 16.82 gives 2 tiles.
            bg.SetScale(WIDTH, height, WIDTH_TILE_NUM, (height / 8.41f));
			bg.GetComponent<MeshRenderer>().material.color = color;
            return bg.gameObject;
        }
    }
}
