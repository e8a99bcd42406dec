/*
 * Empty singleton MonoBehaviour whose constructor, Start and Update do nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using Jallavik.Utils;

public class ViewController : SingletonMonoBehaviour<ViewController>
{
	public ViewController()
	{
	}

	void Start()
	{
	}

	void Update()
	{
	}
}
