using UnityEngine;

namespace ObdaDex
{
    public static class Eltalin_Logger
    {
        public static void LogToConsole(string message)
        {
            if (Eltalin.LogToConsole)
            {
                Debug.Log("Eltalin: " + message);
            }
        }
    }
}
