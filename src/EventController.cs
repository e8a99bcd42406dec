using UnityEngine;
using Jallavik.Utils;

/// <summary>
/// Singleton with no behaviour of its own; Start and Update are empty.
/// </summary>
public class EventController : SingletonMonoBehaviour <EventController>
{
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
