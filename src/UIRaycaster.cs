using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace QuavaRa
{
    public static class UIRaycaster
    {
        /// <summary>
        /// True while the pointer is over a UI element, so a tap on a button does not also
        /// move the hero.
        /// </summary>
        public static bool IsPointerOverUIObject()
        {
            EventSystem eventSystem = EventSystem.current;
            if (eventSystem == null)
                return false;

            PointerEventData eventData = new PointerEventData(eventSystem);
            eventData.position = Input.mousePosition;
            List<RaycastResult> results = new List<RaycastResult>();
            eventSystem.RaycastAll(eventData, results);

            return results.Count > 0;
        }
    }
}
