using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The raycast hit test needs a collider on this object.
/// </summary>
[RequireComponent(typeof(Collider))]
public class ClickOrTapToExplode : MonoBehaviour
{
    void Update()
    {
        // A left mouse click is read as a tap at the mouse position.
        List<Touch> touches = new List<Touch>(Input.touches);
        if (Input.GetMouseButtonDown(0))
            touches.Add(new Touch { phase = TouchPhase.Began, position = Input.mousePosition });
        foreach (Touch t in touches)
        {
            // On touch or click we shoot a ray to see if it hit the collider of the gameObject and explode it
            if (t.phase == TouchPhase.Began)
            {
                RaycastHit hit;
                if (Physics.Raycast(Camera.main.ScreenPointToRay(t.position), out hit))
                {
                    if (hit.collider == GetComponent<Collider>())
                    {
                        StartExplosion();
                        // Stop after the first hit so Explode is broadcast once.
                        return;
                    }
                }
            }
        }
    }

    void StartExplosion()
    {
        BroadcastMessage("Explode");
        Destroy(gameObject);
    }
}
