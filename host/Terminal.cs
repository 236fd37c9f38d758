// Draws SHGUI's screen to the console whenever it changes, with the colour characters as console colours.
using System;
using System.Text;

public static class Terminal
{
    private static int _drawn = -1;

    public static void Draw()
    {
        SHGUI gui = SHGUI.Instance;
        if (gui == null || gui.FrameVersion == _drawn)
            return;
        var screen = new StringBuilder(_drawn < 0 ? "\x1b[2J\x1b[H" : "\x1b[H");
        _drawn = gui.FrameVersion;
        for (int y = 0; y < gui.resolutionY; y++)
        {
            char current = '\0';
            for (int x = 0; x < gui.resolutionX; x++)
            {
                char color = gui.GetVisibleColor(x, y);
                if (color != current)
                {
                    screen.Append("\x1b[").Append(Ansi(color)).Append('m');
                    current = color;
                }
                char c = gui.GetVisiblePixel(x, y);
                screen.Append(c == SHGUI.NonBreakingSpace || char.IsControl(c) ? ' ' : c);
            }
            screen.Append("\x1b[0m\n");
        }
        Console.Out.Write(screen.ToString());
        Console.Out.Flush();
    }

    private static string Ansi(char color)
    {
        switch (color)
        {
            case 'r': return "91";
            case 'z': return "90";
            case '0': return "30";
            case 'w': return "97";
            default: return "37";
        }
    }
}
