using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One screen of the old side-scrolling menu: its neighbours to the left and right (linked by MainMenu) and the
/// buttons it holds. The menu tells a screen when it becomes the active one and when it stops being it.
/// </summary>
public class MenuScreen : MonoBehaviour
{
    public MenuScreen LeftScreen;
    public MenuScreen RightScreen;
    public List<Button> ButtonsList = new List<Button>();

    public virtual void ActivateScreen()
    {
    }

    public virtual void DeactivateScreen()
    {
    }

    protected void Update()
    {
    }
}
