/*
 * Holds five private float fields, with power starting at 500, and an empty Start, so it does
 * nothing when run.
 */
using UnityEngine;

public class StarClear : MonoBehaviour
{
    float x;
    float y;
    float now;
    float pastTime;
    float power = 500f;

    void Start()
    {

    }
}
