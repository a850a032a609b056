/*
 * Requires a GUITexture on its GameObject; its per-frame Update body is empty.
 */
using UnityEngine;

[RequireComponent(typeof (GUITexture))]
public class ForcedReset : MonoBehaviour
{
    private void Update()
	{
	}
}
