/*
 * Holds a reference to an enemy object and has no behaviour.
 */
using UnityEngine;

public class KillerGhost : MonoBehaviour
{
	public GameObject Enemy;
}
