/*
 * Keeps one of two SetLocalAmbient components enabled and picks A at Start. activateLocalAmbient
 * switches which one is on.
 */
using UnityEngine;

public class LocalAmbientSwitcher : MonoBehaviour
{
    public enum LocalAmbientId
    {
        A,
        B,
    }

    public SetLocalAmbient localAmbientA;
    public SetLocalAmbient localAmbientB;

    public void activateLocalAmbient(LocalAmbientId ambientId)
    {
        // Both references must be assigned, since each branch writes to both components.
        if (ambientId == LocalAmbientId.A)
        {
            localAmbientA.enabled = true;
            localAmbientB.enabled = false;
        }
        else if (ambientId == LocalAmbientId.B)
        {
            localAmbientA.enabled = false;
            localAmbientB.enabled = true;
        }
    }

    void Start()
    {
        activateLocalAmbient(LocalAmbientId.A);
    }

}
