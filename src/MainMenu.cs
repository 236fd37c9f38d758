/*
 * Runs a horizontal main menu as a singleton. Awake links the Screens list into left and right
 * neighbours. Update eases a full-screen fade and the strip's x position toward their targets,
 * shows an arrow where a neighbour exists, and turns arrow-key or d-pad presses into MoveLeft or
 * MoveRight. Screens sit 800 units apart.
 */
using InControl;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MainMenu : MonoBehaviour
{
    public static MainMenu Instance;

    public MenuScreen ActiveScreen;
    public List<MenuScreen> Screens = new List<MenuScreen>();

    protected float currentX;
    public float MenuMovementSpeed = 6;
    public float destX;

    public bool NavigationActive;
    public GameObject RightArrow;
    public GameObject LeftArrow;
    public Image FadeoutBlack;
    public Image Floppy;

    private float fadeoutAlpha;
    private float fadeoutAlphaDest;

    public bool AnyLevelUnlocked;

    public string clickToStart = "click to start";
    public string clickToContinue = "click to continue";

    void Awake()
    {
        Instance = this;
        // Screens must hold at least one entry. The first and last screens keep a null LeftScreen
        // or RightScreen, which hides that arrow and blocks moves past the ends.
        ActiveScreen = Screens[0];
        for (int i = 0; i < Screens.Count; i++)
        {
            if (i > 0)
            {
                Screens[i].LeftScreen = Screens[i - 1];
            }
            if (i < Screens.Count - 1)
            {
                Screens[i].RightScreen = Screens[i + 1];
            }
        }

        // Starting at the target means the menu opens in place instead of sliding.
        currentX = destX;

        Time.timeScale = 1;

        if (Application.isEditor)
        {
            SaveManager.Instance.Load();
        }
    }

    void Start()
    {
    }

    public string GetIntroTutorialText()
    {
        return "click to play";
    }

    void Update()
    {
        // Each frame alpha moves 4 times the unscaled frame time of the remaining gap, about 6.7%
        // per frame at 60 fps. This runs before the NavigationActive check, so the fade keeps
        // going after a level button turns navigation off.
        fadeoutAlpha += (fadeoutAlphaDest - fadeoutAlpha) * Time.unscaledDeltaTime * 4;
        Color fadeColor = FadeoutBlack.color;
        fadeColor.a = fadeoutAlpha;
        FadeoutBlack.color = fadeColor;

        if (!NavigationActive)
        {
            return;
        }

        // Uses the same easing at MenuMovementSpeed: with 6 at 60 fps, an 800-unit gap closes by
        // 80 units on the first frame.
        currentX += (destX - currentX) / 1 * Time.unscaledDeltaTime * MenuMovementSpeed;

        Vector3 pos = this.GetComponent<RectTransform>().localPosition;
        pos.x = currentX;
        this.GetComponent<RectTransform>().localPosition = pos;

        if (Instance.ActiveScreen.LeftScreen != null)
        {
            LeftArrow.SetActive(true);
        }
        else
        {
            LeftArrow.SetActive(false);
        }

        if (Instance.ActiveScreen.RightScreen != null)
        {
            RightArrow.SetActive(true);
        }
        else
        {
            RightArrow.SetActive(false);
        }

        // && binds tighter than ||, so this means the key press, or a d-pad press on its first
        // frame.
        if (Input.GetKeyDown(KeyCode.LeftArrow) || InputManager.ActiveDevice.DPadLeft.IsPressed && InputManager.ActiveDevice.DPadLeft.WasPressed)
        {
            if (Instance.ActiveScreen.LeftScreen != null)
            {
                MoveLeft();
            }
        }

        if (Input.GetKeyDown(KeyCode.RightArrow) || InputManager.ActiveDevice.DPadRight.IsPressed && InputManager.ActiveDevice.DPadRight.WasPressed)
        {
            if (Instance.ActiveScreen.RightScreen != null)
            {
                MoveRight();
            }
        }
    }

    public void Fadeout()
    {
        fadeoutAlphaDest = 1;
    }

    /// <summary>
    /// Callers must make sure LeftScreen is not null. Raising destX slides the strip right to show
    /// the left neighbour. forceInstant moves currentX by the same amount, so the strip jumps with
    /// no slide.
    /// </summary>
    public void MoveLeft(bool forceInstant = false)
    {
        ActiveScreen.DeactivateScreen();
        ActiveScreen = ActiveScreen.LeftScreen;
        ActiveScreen.ActivateScreen();
        destX += 800;

        if (forceInstant)
        {
            currentX += 800;
        }
    }

    public void MoveRight(bool forceInstant = false)
    {
        ActiveScreen.DeactivateScreen();
        ActiveScreen = ActiveScreen.RightScreen;
        ActiveScreen.ActivateScreen();
        destX -= 800;

        if (forceInstant)
        {
            currentX -= 800;
        }
    }
}
