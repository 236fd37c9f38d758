using System;
using UnityEngine;

/// <summary>
/// Morphs the screen away: the picture on screen when it comes on top breaks into scramble characters that then
/// vanish. When the screen is clear OnMorphFinished runs and the view closes.
/// </summary>
public class APPmorph : SHGUIview
{
    public Action OnMorphFinished;

    private const float Duration = 1.2f;
    private const string Scramble = "█▓▒░";

    private char[,] picture;
    private char[,] pictureColors;
    private float elapsed;
    private bool finished;

    public APPmorph()
    {
        Init();
        interactable = false;
        allowCursorDraw = false;
    }

    public override void OnEnter()
    {
        SHGUI gui = SHGUI.Instance;
        picture = new char[gui.resolutionX, gui.resolutionY];
        pictureColors = new char[gui.resolutionX, gui.resolutionY];
        for (int i = 0; i < gui.resolutionX; i++)
        {
            for (int j = 0; j < gui.resolutionY; j++)
            {
                picture[i, j] = gui.GetPixelFront(i, j);
                pictureColors[i, j] = gui.GetColorFront(i, j);
            }
        }
    }

    public override void Update()
    {
        base.Update();
        if (finished)
            return;
        elapsed += Time.unscaledDeltaTime;
        if (elapsed < Duration)
            return;
        finished = true;
        if (OnMorphFinished != null)
            OnMorphFinished.Invoke();
        Kill();
    }

    public override void Redraw(int offx, int offy)
    {
        if (hidden || picture == null)
            return;
        float t = Mathf.Clamp01(elapsed / Duration) * 2f;
        for (int i = 0; i < picture.GetLength(0); i++)
        {
            for (int j = 0; j < picture.GetLength(1); j++)
            {
                if (picture[i, j] == ' ' || pictureColors[i, j] == '0')
                    continue;
                float s = SHGUItext.Scatter(i, j);
                if (s < t - 1f)
                    continue;
                if (s < t)
                {
                    char c = Scramble[(int)((t - s) * Scramble.Length) % Scramble.Length];
                    SHGUI.Instance.SetPixelFront(c, offx + x + i, offy + y + j, 'z');
                }
                else
                {
                    SHGUI.Instance.SetPixelFront(picture[i, j], offx + x + i, offy + y + j, pictureColors[i, j]);
                }
            }
        }
        base.Redraw(offx, offy);
    }
}
