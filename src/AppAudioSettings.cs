/// <summary>
/// Audio settings menu item.
/// </summary>
class AppAudioSettings : APPSettings
{
    public AppAudioSettings()
        : base("Audio Settings", "Audio")
    {
        var txtMasterVolumeDesc = "AppAudioSettings.MasterVolume.01.MASTER_VOLUME".T();
        var txtAmbientVolumeDesc = "AppAudioSettings.AmbientVolume.02.AMBIENT_VOLUME".T();
        var txtSFXVolumeDesc = "AppAudioSettings.SFXVolume.03.SOUND_EFFECTS_VOLUME".T();

        var txtMasterVolume = "AppAudioSettings.MasterVolumeLabel.04.SOUND_VOLUME".T();
        var txtAmbientVolume = "AppAudioSettings.AmbientVolumeLabel.05.MUSIC_VOLUME".T();
        var txtSFXVolume = "AppAudioSettings.SFXVolumeLabel.06.SFX__VOLUME".T();

        // Both callbacks forward the current setting to the mixer, so the live mix follows the
        // slider on every change path.
        AddFloatValue("MasterVolume", Settings.Instance.MasterVolume, 0.1f, 0f, 1f, txtMasterVolumeDesc, txtMasterVolume, null, null, () =>
        {
            VolumeChange("Master", Settings.Instance.MasterVolume);
        }, () =>
        {
            VolumeChange("Master", Settings.Instance.MasterVolume);
        });

        AddFloatValue("AmbientVolume", Settings.Instance.AmbientVolume, 0.1f, 0f, 1f, txtAmbientVolumeDesc, txtAmbientVolume, null, null, () =>
        {
            VolumeChange("Music", Settings.Instance.AmbientVolume);
        }, () =>
        {
            VolumeChange("Music", Settings.Instance.AmbientVolume);
        });

        AddFloatValue("SFXVolume", Settings.Instance.SFXVolume, 0.1f, 0f, 1f, txtSFXVolumeDesc, txtSFXVolume, null, null, () =>
        {
            VolumeChange("SFX", Settings.Instance.SFXVolume);
        }, () =>
        {
            VolumeChange("SFX", Settings.Instance.SFXVolume);
        });

        PrepereButtons();
    }

    /// <summary>
    /// The name must match a mixer volume known to AudioManager: "Master", "Music" or "SFX" here.
    /// </summary>
    public void VolumeChange(string name, float volume)
    {
        MonoBehaviourSingleton<AudioManager>.Instance.ChangeMixerVolume(name, volume);
    }
}
