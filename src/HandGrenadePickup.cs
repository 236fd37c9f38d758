/*
 * A GunPickup subclass for hand grenades that adds no behaviour of its own.
 */
using UnityEngine;

public class HandGrenadePickup : GunPickup
{
}
