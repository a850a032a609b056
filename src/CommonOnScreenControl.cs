/*
 * Component with no fields or behaviour beyond an empty public constructor.
 */
using UnityEngine;

public class CommonOnScreenControl : MonoBehaviour
{

    public CommonOnScreenControl()
    {
    }
}
