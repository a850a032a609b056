/*
 * Destroys its own GameObject whenever its private FadeCompleted method runs.
 */
using UnityEngine;

public class DestroyOnFadeCompletion : MonoBehaviour
{
    private void FadeCompleted()
    {
        Destroy(gameObject);
    }

    
}
