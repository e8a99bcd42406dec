/*
 * Points this canvas at the camera tagged main when the scene starts.
 */
using UnityEngine;

[RequireComponent(typeof(Canvas))]
public class CanvasMainCameraSetter : MonoBehaviour
{
    void Start()
    {
        GetComponent<Canvas>().worldCamera = Camera.main;
    }
}
