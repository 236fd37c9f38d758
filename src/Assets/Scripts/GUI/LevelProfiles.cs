namespace Assets.Scripts.GUI
{
    /// <summary>
    /// Kinds of level as the endless screens tell them apart: an arena proper plays the standard
    /// endless mode, its timed and race variants are further modes of the same arena.
    /// </summary>
    public static class LevelProfiles
    {
        public static class Mode
        {
            public const EndlessControl.EndlessMode Endless = EndlessControl.EndlessMode.Standard;
        }
    }
}
