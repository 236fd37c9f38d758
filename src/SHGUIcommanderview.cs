using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A piOS folder on the terminal: its path on the top line, its entries in the left panel and the
/// highlighted entry's data (or the entry's own view) typed out in the right panel. Up and down
/// move the highlight, Enter activates the entry, Esc goes up a folder unless this is the root
/// (a sub folder's first entry is its go-up entry). The bottom line shows the transfer info, or
/// the exploit-updated notice while that is asked for.
/// </summary>
public class SHGUIcommanderview : SHGUIview
{
    private const int ListX = 4;
    private const int ListTop = 2;
    private const int ListRows = 20;
    private const int PanelX = 30;
    private const int PanelWidth = 32;
    private const int PanelRows = 20;
    private const int InfoRow = 23;
    private const float PanelTypingSpeed = 2000f;
    private const float InfoScrollStep = 0.15f;

    public string path = "C:\\";
    public bool isRoot;
    public List<SHGUIcommanderbutton> buttons = new List<SHGUIcommanderbutton>();
    public int currentButton;
    public bool ShowExploitUpdatedNotification;

    private readonly SHGUIview rightPanel;
    private int scroll;
    private float panelTyped;
    private float time;
    private string transferInfo;

    public SHGUIcommanderview()
    {
        rightPanel = AddSubView(new SHGUIview { x = PanelX, y = ListTop - 1 });
    }

    public void AddButtonView(SHGUIcommanderbutton button)
    {
        button.x = ListX;
        buttons.Add(button);
        AddSubView(button);
        if (buttons.Count == currentButton + 1)
            button.highlighted = true;
        Layout();
    }

    public void AddTransferInfo(string info)
    {
        transferInfo = info;
    }

    internal void RefreshRightPanel()
    {
        panelTyped = 0f;
    }

    public override void Update()
    {
        time += Time.unscaledDeltaTime;
        panelTyped += Time.unscaledDeltaTime * PanelTypingSpeed;
        for (int i = 0; i < buttons.Count; i++)
        {
            SHGUIview panelView = buttons[i].RightPanelView;
            if (panelView == null)
                continue;
            if (panelView.parent != rightPanel)
                rightPanel.AddSubView(panelView);
            panelView.hidden = i != currentButton;
        }
        Layout();
        base.Update();
    }

    public override void ReactToInputKeyboard(SHGUIinput key)
    {
        if (fadingOut || buttons.Count == 0)
            return;
        if (key == SHGUIinput.up)
            Select(currentButton - 1);
        else if (key == SHGUIinput.down)
            Select(currentButton + 1);
        else if (key == SHGUIinput.enter)
            buttons[currentButton].Activate();
        else if (key == SHGUIinput.esc && !isRoot)
            buttons[0].Activate();
    }

    public override void ReactToInputMouse(int mouseX, int mouseY, bool clicked, SHGUIinput scrollInput)
    {
        if (fadingOut || buttons.Count == 0)
            return;
        if (scrollInput == SHGUIinput.up)
            Select(currentButton - 1);
        else if (scrollInput == SHGUIinput.down)
            Select(currentButton + 1);
        for (int i = 0; i < buttons.Count; i++)
        {
            SHGUIcommanderbutton button = buttons[i];
            if (!button.hidden && mouseY == y + button.y && mouseX >= x + button.x && mouseX < x + button.x + SHGUIcommanderbutton.Width)
            {
                Select(i);
                if (clicked)
                    button.Activate();
                return;
            }
        }
    }

    private void Select(int index)
    {
        index = Mathf.Clamp(index, 0, buttons.Count - 1);
        if (index == currentButton)
            return;
        buttons[currentButton].DeHighlight();
        currentButton = index;
        SHGUIcommanderbutton button = buttons[currentButton];
        button.highlighted = true;
        if (button.OnHighlight != null)
            button.OnHighlight();
        RefreshRightPanel();
        Layout();
    }

    // Scrolls the list so the highlighted entry is in view.
    private void Layout()
    {
        if (currentButton < scroll)
            scroll = currentButton;
        else if (currentButton >= scroll + ListRows)
            scroll = currentButton - ListRows + 1;
        for (int i = 0; i < buttons.Count; i++)
        {
            buttons[i].y = ListTop + i - scroll;
            buttons[i].hidden = i < scroll || i >= scroll + ListRows;
        }
    }

    public override void Redraw(int offx, int offy)
    {
        if (hidden)
            return;
        int left = offx + x;
        int top = offy + y;
        int rows = Mathf.FloorToInt(VisibleFade * SHGUI.Instance.resolutionY);
        DrawText(path, left + 1, top, 'w', rows, top);
        DrawFrame(left + ListX - 2, top + ListTop - 1, left + ListX + SHGUIcommanderbutton.Width + 1, top + ListTop + ListRows, rows, top);
        DrawFrame(left + PanelX - 2, top + ListTop - 1, left + PanelX + PanelWidth + 1, top + ListTop + ListRows, rows, top);
        if (buttons.Count > 0 && buttons[currentButton].RightPanelView == null)
            DrawPanelText(buttons[currentButton], left + PanelX, top + ListTop, rows, top);
        DrawInfoLine(left, top + InfoRow, rows, top);
        base.Redraw(offx, offy);
    }

    private void DrawPanelText(SHGUIcommanderbutton button, int left, int top, int rows, int screenTop)
    {
        int budget = (int)panelTyped;
        List<string> lines = Wrap(button.data ?? string.Empty);
        for (int line = 0; line < lines.Count && line < PanelRows && budget > 0; line++)
        {
            string text = lines[line];
            int indent = button.ContentAlign == SHAlign.Center ? (PanelWidth - text.Length) / 2
                : button.ContentAlign == SHAlign.Right ? PanelWidth - text.Length : 0;
            if (text.Length > budget)
                text = text.Substring(0, budget);
            budget -= text.Length;
            DrawText(text, left + indent, top + line, 'w', rows, screenTop);
        }
    }

    private void DrawInfoLine(int left, int top, int rows, int screenTop)
    {
        int width = SHGUI.Instance.resolutionX - 2;
        if (ShowExploitUpdatedNotification)
        {
            if ((int)(time * 2f) % 2 == 0)
            {
                string notice = "piOsMenu.01.SUPERHOT_EXE_UPDATED".T();
                DrawText(notice, left + (SHGUI.Instance.resolutionX - notice.Length) / 2, top, 'r', rows, screenTop);
            }
        }
        else if (!string.IsNullOrEmpty(transferInfo))
        {
            string info = transferInfo.Replace('\n', ' ').Replace('|', ' ');
            if (info.Length > width)
            {
                string loop = info + "   ";
                int start = (int)(time / InfoScrollStep) % loop.Length;
                info = (loop + loop).Substring(start, width);
            }
            DrawText(info, left + 1, top, 'w', rows, screenTop);
        }
    }

    // The data cut into panel-wide lines at its line breaks, then at the last space that fits (or
    // at the panel's width when a word is longer than a line).
    private static List<string> Wrap(string text)
    {
        var lines = new List<string>();
        foreach (string paragraph in text.Replace("\r", string.Empty).Split('\n'))
        {
            string rest = paragraph;
            while (rest.Length > PanelWidth)
            {
                int cut = rest.LastIndexOf(' ', PanelWidth);
                if (cut <= 0)
                    cut = PanelWidth;
                lines.Add(rest.Substring(0, cut));
                rest = rest.Substring(cut).TrimStart(' ');
            }
            lines.Add(rest);
        }
        return lines;
    }

    // Rows below the fade line are not drawn yet, so the view appears from the top down.
    private static void DrawText(string text, int left, int top, char textColor, int rows, int screenTop)
    {
        if (top - screenTop >= rows)
            return;
        for (int i = 0; i < text.Length; i++)
            SHGUI.Instance.SetPixelFront(text[i], left + i, top, textColor);
    }

    private static void DrawFrame(int left, int top, int right, int bottom, int rows, int screenTop)
    {
        for (int row = top; row <= bottom; row++)
        {
            if (row - screenTop >= rows)
                return;
            for (int column = left; column <= right; column++)
            {
                bool edgeRow = row == top || row == bottom;
                bool edgeColumn = column == left || column == right;
                if (!edgeRow && !edgeColumn)
                    continue;
                char c = edgeRow && edgeColumn
                    ? (row == top ? (column == left ? '┌' : '┐') : (column == left ? '└' : '┘'))
                    : edgeRow ? '─' : '│';
                SHGUI.Instance.SetPixelFront(c, column, row, 'z');
            }
        }
    }
}
