using UnityEngine;

/// <summary>
/// The raycast hit test needs a collider on this object.
/// </summary>
[RequireComponent(typeof(Collider))]
public class ClickOrTapToExplode : MonoBehaviour
{
    void Update()
    {
        // Only touches are read, so a mouse click does not trigger this.
        foreach (Touch t in Input.touches)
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
