/*
 * Grows the object from zero scale over half a second, unaffected by time scale.
 */
using UnityEngine;
using Jallavik.Game;

public class Goal : MonoBehaviour {

	void Start () {
		iTweenForGame.ScaleFrom (gameObject, iTweenForGame.Hash ("scale", Vector3.zero, "ignoretimescale", true, "time", 0.5f));
	}
}
