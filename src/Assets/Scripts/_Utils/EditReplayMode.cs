namespace Assets.Scripts._Utils
{
    /// <summary>
    /// What the replay edit screen is doing: playing the whole replay or the trimmed clip, marking a
    /// clip, capturing it or uploading it.
    /// </summary>
    public enum EditReplayMode
    {
        TurboFresh,
        FullPlayback,
        ClipPlayback,
        Recording,
        CapturingPrepare,
        Capturing,
        CapturingComplete,
        Uploading,
        UploadComplete,
        UploadError
    }
}
