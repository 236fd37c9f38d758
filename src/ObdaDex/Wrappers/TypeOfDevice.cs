namespace ObdaDex.Wrappers
{
    public enum TypeOfDevice
    {
        HMD = 0,
        LeftHand = 1,
        RightHand = 2,
    }
}
