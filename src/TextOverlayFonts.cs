public enum TextOverlayFonts
{
    RobotoThin,
    RobotoRegular,
    RobotoBold
}
