// Stand-in for usfxr (the sfxr sound synthesizer asset): a synth holds its settings and mutation count; no sound is
// made, as no audio plays here.
using System.Globalization;
using System.Linq;

public class SfxrParams
{
    public float masterVolume = 0.5f;

    public float[] settings = new float[0];

    // The settings string is the sfxr export: comma-separated numbers, an empty field meaning 0.
    public void SetSettingsString(string value)
    {
        settings = value.Split(',').Select(v => v.Length == 0 ? 0f : float.Parse(v, CultureInfo.InvariantCulture)).ToArray();
    }
}

public class SfxrSynth
{
    public SfxrParams parameters = new SfxrParams();

    public int cachedMutations;

    public void CacheMutations(int count, float amount)
    {
        cachedMutations = count;
    }

    public void Play()
    {
    }
}
