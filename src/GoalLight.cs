/*
 * Spins the object about its Z axis at _rotateSpeed degrees per second.
 */
using UnityEngine;

public class GoalLight : MonoBehaviour {

	[SerializeField]
	float _rotateSpeed = 10;

	void Update () {
		transform.Rotate (Vector3.forward * _rotateSpeed * Time.deltaTime);
	}
}
