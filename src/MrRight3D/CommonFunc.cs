using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace MrRight3D
{
    public static class CommonFunc
    {
        /// <summary>
        /// Adds an entry for eventType to obj's EventTrigger, adding the EventTrigger if obj has none.
        /// </summary>
        public static void AddEventCallToGameObject(GameObject obj, EventTriggerType eventType, UnityAction<BaseEventData> action)
        {
            EventTrigger trigger = obj.GetComponent<EventTrigger>();
            if (trigger == null)
            {
                trigger = obj.AddComponent<EventTrigger>();
            }
            EventTrigger.Entry entry = new EventTrigger.Entry();
            entry.eventID = eventType;
            entry.callback = new EventTrigger.TriggerEvent();
            entry.callback.AddListener(action);
            trigger.triggers.Add(entry);
        }

        /// <summary>
        /// Whole seconds (the fraction dropped) as "mm:ss", or "hh:mm:ss" with showHour.
        /// </summary>
        public static string TransSecondToString(float seconds, bool showHour)
        {
            return TransSecondToString(Mathf.FloorToInt(seconds), showHour);
        }

        /// <summary>
        /// "mm:ss", minutes counting on past 59; with showHour "hh:mm:ss".
        /// </summary>
        public static string TransSecondToString(int seconds, bool showHour)
        {
            if (showHour)
            {
                return string.Format("{0:00}:{1:00}:{2:00}", seconds / 3600, seconds / 60 % 60, seconds % 60);
            }
            return string.Format("{0:00}:{1:00}", seconds / 60, seconds % 60);
        }

        /// <summary>
        /// Shows parent's child activeChildName and hides its child inactiveChildName.
        /// </summary>
        public static void SwitchChildActive(Transform parent, string activeChildName, string inactiveChildName)
        {
            parent.Find(activeChildName).gameObject.SetActive(true);
            parent.Find(inactiveChildName).gameObject.SetActive(false);
        }
    }
}
