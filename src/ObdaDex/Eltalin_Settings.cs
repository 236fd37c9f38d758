using UnityEngine;

namespace ObdaDex
{
    /// <summary>
    /// The SDK's settings asset, loaded from Resources/Eltalin_Settings; CollectorURL is the address the records
    /// are sent to, one endpoint below it per record kind.
    /// </summary>
    public class Eltalin_Settings : ScriptableObject
    {
        public Eltalin.VRPlatform VR_Platform = Eltalin.VRPlatform.OpenVR;
        public string Token;
        public string BuildID;
        public bool LogToConsole;
        public Eltalin.ProjectType ProjectType;
        public bool Disable;
        public string CollectorURL;
    }
}
