using System.Text;
using UnityEngine;

/// <summary>
/// Glitch text for the terminal: '^' in a template stands for one random glitch character, and
/// filler/longfiller are ready-made templates one and two screen-panel lines long.
/// </summary>
public static class StringScrambler
{
    private const string GlitchChars = "░▒▓█▀▄▌▐■▪";

    public static readonly string filler = new string('^', 32);

    public static readonly string longfiller = new string('^', 64);

    public static char GetGlitchChar()
    {
        return GlitchChars[Random.Range(0, GlitchChars.Length)];
    }

    public static string GetGlitchString(int length)
    {
        var result = new StringBuilder(length);
        for (int i = 0; i < length; i++)
            result.Append(GetGlitchChar());
        return result.ToString();
    }

    public static string GetScrambledSimply(string template)
    {
        var result = new StringBuilder(template.Length);
        foreach (char c in template)
            result.Append(c == '^' ? GetGlitchChar() : c);
        return result.ToString();
    }

    /// <summary>
    /// Replaces each character but line breaks, with the given chance, by a random one from the
    /// character set.
    /// </summary>
    public static string GetScrambledString(string text, float chance, string charset)
    {
        var result = new StringBuilder(text.Length);
        foreach (char c in text)
            result.Append(c != '\n' && Random.value < chance ? charset[Random.Range(0, charset.Length)] : c);
        return result.ToString();
    }
}
