/*
 * Resizes a mesh to a given width and height and sets how many times its main texture repeats
 * across it. Awake caches the renderer's own material and the mesh bounds, and SetScale divides
 * the target size by those bounds, so bounds 1×2 and a target of 4×4 give scale (4, 2, 1).
 */
using UnityEngine;

namespace Jallavik.Game
{
    [RequireComponent(typeof(MeshRenderer))]
    public class ScaleSetterWithTilingTexture : MonoBehaviour
    {
        Material _material;
        Vector3 _size;

        void Awake()
        {
            var meshRenderer = GetComponent<MeshRenderer>();
            _material = meshRenderer.material;
            _size = meshRenderer.bounds.size;
        }

        public void SetScale(float width, float height, float widthTileNum, float heightTileNum)
        {
            float sx = width / _size.x;
            float sy = height / _size.y;
            transform.localScale = new Vector3(sx, sy, 1);
            _material.SetTextureScale("_MainTex", new Vector2(widthTileNum, heightTileNum));
        }
    }
}
