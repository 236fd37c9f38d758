/// <summary>
/// The video player: a window named after the video with a progress bar above its bottom line; drawVideo says
/// whether the frames are drawn. No videos ship with the game's files, so no frame is drawn and the bar stays empty.
/// </summary>
public class APPvideo : SHGUIappbase
{
    public bool drawVideo = true;
    public SHGUIprogressbar progressBar;

    public APPvideo(string videoName, bool loop)
        : base(videoName, true)
    {
        int resX = SHGUI.Instance.resolutionX;
        int resY = SHGUI.Instance.resolutionY;
        progressBar = AddSubView(new SHGUIprogressbar(2, resY - 3, resX - 4, string.Empty, null)) as SHGUIprogressbar;
        MoveFrameToTop();
    }
}
