namespace ObdaDex.Wrappers
{
    public abstract class Eltalin_EngineWrapper
    {
        public abstract float TimeSinceStart();

        public abstract float Deltatime();

        public abstract float HeadsetRefreshRate();

        public abstract float GPUTimeLastFrame();

        public abstract void AudioLevels(ref float left, ref float right);
    }
}
