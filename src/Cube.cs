/*
 * Turns the object one degree per frame about its local Y and Z axes.
 */
using UnityEngine;

public class Cube : MonoBehaviour
{
    void Update()
    {
        var euler = transform.localEulerAngles;
        euler.y++;
        euler.z++;
        transform.localEulerAngles = euler;
    }
}
