/*
 * A component whose Start and Update callbacks are both empty.
 */
using UnityEngine;

public class Attact : MonoBehaviour
{
    void Start()
    {
    }

    void Update()
    {
    }
}
