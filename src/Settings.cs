using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// The player's settings, kept in PlayerPrefs. The settings screens change the live values, take
/// a copy when they open, and on leaving either save the live values or put the copy back.
/// </summary>
public class Settings
{
    public enum QualityType
    {
        Low,
        High
    }

    private const string PrefsKey = "Settings";

    private static Settings instance;

    public static bool GoToSettings;

    public float MasterVolume = 1f;
    public float AmbientVolume = 1f;
    public float SFXVolume = 1f;
    public LocalizationLanguageSelector.AvailableLanguage CurrentLanguage;
    public QualityType QualitySettings = QualityType.High;
    // Kept in the save, where PlayerController reads it, not in PlayerPrefs.
    [JsonIgnore]
    public bool InvertMouse = (bool)SaveManager.Instance.GetValue("invertMouse", false);

    public static Settings Instance
    {
        get
        {
            if (instance == null)
            {
                string saved = PlayerPrefs.GetString(PrefsKey, string.Empty);
                instance = saved.Length > 0 ? JsonConvert.DeserializeObject<Settings>(saved) : new Settings();
            }
            return instance;
        }
    }

    public void Clone(ref Settings copy)
    {
        copy = (Settings)MemberwiseClone();
    }

    public bool Compare(Settings other)
    {
        return other != null
               && MasterVolume == other.MasterVolume
               && AmbientVolume == other.AmbientVolume
               && SFXVolume == other.SFXVolume
               && CurrentLanguage == other.CurrentLanguage
               && QualitySettings == other.QualitySettings
               && InvertMouse == other.InvertMouse;
    }

    public void SaveSettigs()
    {
        PlayerPrefs.SetString(PrefsKey, JsonConvert.SerializeObject(this));
        SaveManager.Instance.SetValue("invertMouse", InvertMouse);
    }

    /// <summary>
    /// Puts the copied values back and sets the mixer volumes to them again.
    /// </summary>
    public void RevertChanges(Settings copy)
    {
        MasterVolume = copy.MasterVolume;
        AmbientVolume = copy.AmbientVolume;
        SFXVolume = copy.SFXVolume;
        CurrentLanguage = copy.CurrentLanguage;
        QualitySettings = copy.QualitySettings;
        InvertMouse = copy.InvertMouse;
        if (MonoBehaviourSingleton<AudioManager>.Instance != null)
        {
            MonoBehaviourSingleton<AudioManager>.Instance.ChangeMixerVolume("Master", MasterVolume);
            MonoBehaviourSingleton<AudioManager>.Instance.ChangeMixerVolume("Music", AmbientVolume);
            MonoBehaviourSingleton<AudioManager>.Instance.ChangeMixerVolume("SFX", SFXVolume);
        }
    }
}
