/*
 * Sets the player's sprite from the current level's Id, which starts at 1, so Id 1 uses
 * resources[0].
 */
using UnityEngine;
using Jallavik.Data;

namespace Jallavik.Game
{
    public class PlayerSpriteSetter : MonoBehaviour
    {
        [SerializeField] Sprite[] resources;

        void Start()
        {
            int current_level = DataController.GetCurrentLevelData().Id;

            GetComponent<SpriteRenderer>().sprite = resources[current_level - 1];
        }
    }
}
