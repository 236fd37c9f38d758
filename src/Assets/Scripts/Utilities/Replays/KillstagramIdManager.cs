using UnityEngine;

namespace Assets.Scripts.Utilities.Replays
{
    /// <summary>
    /// The player's identity for replay uploads: the device fingerprint sent with each upload, and
    /// the player's id, kept in PlayerPrefs once known.
    /// </summary>
    public class KillstagramIdManager
    {
        private const string PrefsKey = "KillstagramId";

        private static KillstagramIdManager instance;

        private string cachedId;

        public static KillstagramIdManager Instance
        {
            get
            {
                if (instance == null)
                    instance = new KillstagramIdManager();
                return instance;
            }
        }

        public string DeviceFingerprint
        {
            get { return SystemInfo.deviceUniqueIdentifier; }
        }

        public string GetCachedKillstagramId()
        {
            if (string.IsNullOrEmpty(cachedId))
            {
                cachedId = PlayerPrefs.GetString(PrefsKey, DeviceFingerprint);
                PlayerPrefs.SetString(PrefsKey, cachedId);
            }
            return cachedId;
        }
    }
}
