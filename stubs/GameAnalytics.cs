// Stand-in for the GameAnalytics SDK: design events are written to the log instead of being sent.
using UnityEngine;

public static class GA
{
    public static class API
    {
        public static class Design
        {
            public static void NewEvent(string eventName)
            {
                Debug.Log("Analytics: " + eventName);
            }

            public static void NewEvent(string eventName, float eventValue)
            {
                Debug.Log("Analytics: " + eventName + " = " + eventValue);
            }

            public static void NewEvent(string eventName, Vector3 trackPosition)
            {
                Debug.Log("Analytics: " + eventName + " at " + trackPosition.x + ", " + trackPosition.y + ", " + trackPosition.z);
            }
        }
    }
}
