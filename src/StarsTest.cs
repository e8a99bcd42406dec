using UnityEngine;

public class StarsTest : MonoBehaviour {
	public Stars s;
	public int count;
	public Stars.Mode mode;

	// Update is called once per frame
	void Update () {
		// GetKey fires every frame Q is held, reapplying the inspector values.
		if (Input.GetKey (KeyCode.Q))
		{
			s.SetStar(count, mode);
			Debug.Log ("set---count:" + count + "    mode:" + mode);
		}
	}
}
