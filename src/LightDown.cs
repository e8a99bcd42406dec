/*
 * On a cleared result, drives LightRange from 1 down to 0 over half a second, then destroys this
 * object.
 */
using UnityEngine;
using System.Collections;
using Jallavik.GameResult;

[RequireComponent (typeof(LightRange))]
public class LightDown : MonoBehaviour {

	LightRange _lightRange;

	void Awake () {
		_lightRange = GetComponent<LightRange> ();
	}

	void Start () {

		if (!GameResultRoot.IsCleared) {
			Destroy (gameObject);
		}

		_lightRange.SetRange (1f);
		StartCoroutine (ExecLightDown ());
	}

	IEnumerator ExecLightDown () {
		float startTime = Time.time;
		float elapsedRatio = 0f;
		while (elapsedRatio < 1f) {
			_lightRange.SetRange (1 - elapsedRatio);
			elapsedRatio = (Time.time - startTime) / 0.5f;
			yield return null;
		}
		_lightRange.SetRange (0f);
		Destroy (gameObject);
	}
}
