/*
 * Spawns a burst of star particles at a point: one child particle system per configured star
 * texture, each emitting the requested count. The whole effect is destroyed after the longest
 * system's duration, and three textures with 5 stars give 15 particles.
 */
using Jallavik.Utils;
using UnityEngine;

namespace Jallavik.Game
{
    public class ChargeEffect : BaseMonoBehaviour
    {
        /// <summary>
        /// Loaded once when the class is first used, then shared by every call.
        /// </summary>
        static ChargeEffect _chageEffectPrefab
            = Resources.Load<ChargeEffect>("Prefabs/Game/ChargeEffect");

        [SerializeField]
        GameObject _particleEffectPrefab;

        [SerializeField]
        Texture[] stars;

        public static GameObject ExecChargeEffect(Vector3 position, int numStars = 3)
        {
            var chargeEffect = Instantiate(_chageEffectPrefab);
            chargeEffect.transform.position = position;
            chargeEffect.Emit(numStars);

            return chargeEffect.gameObject;
        }

        void Emit(int numStars)
        {
            float Duration = 0;
            foreach (var it in this.stars)
            {
                var g = Instantiate(_particleEffectPrefab);
                g.transform.SetParent(transform, false);
                g.GetComponent<ParticleSystemRenderer>().material.mainTexture = it;
                var particle = g.GetComponent<ParticleSystem>();
                Duration = Mathf.Max(particle.duration, Duration);
                particle.Emit(numStars);
            }

            Destroy(gameObject, Duration);
        }
    }
}
