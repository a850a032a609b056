/*
 * Makes sure the scene has an EventSystem so UI input works.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class EventSystemChecker : MonoBehaviour
{
    void Awake()
    {
        
        // Only when none exists does it build one with a StandaloneInputModule, forced active even
        // without focus or a mouse.
        if (!FindObjectOfType<EventSystem>())
        {
            var obj = new GameObject("EventSystem");
            obj.AddComponent<EventSystem>();
            var standaloneInputModule = obj.AddComponent<StandaloneInputModule>();

            standaloneInputModule.forceModuleActive = true;
        }
    }
}
