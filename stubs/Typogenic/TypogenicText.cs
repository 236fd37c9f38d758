// Stand-in for the Typogenic text-mesh asset (TypogenicText): a text mesh component that holds its corner colour; no mesh is built.
using UnityEngine;

public class TypogenicText : MonoBehaviour
{
    public Color ColorTopLeft = Color.white;
}
