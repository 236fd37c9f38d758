/*
 * Writes Text into the UI Text on the same object once, in Awake.
 */
using UnityEngine;
using UnityEngine.UI;

public class SetTextOnAwake : MonoBehaviour
{
    public string Text = string.Empty;

    private void Awake()
    {
        GetComponent<Text>().text = Text;
    }
}
