public enum AchievementId
{
    SliceAndDice,
    Butterhands,
    NewPerspective,
    FitnessClub,
    ChosenOne,
    YouAreNowFree,
    WhatsWrongWithYou,
    Faster,
    TakeYourTime,
    GgEz
}
