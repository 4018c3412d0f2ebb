/*
 * Caches its own Transform in Awake for other code to read.
 */
using UnityEngine;

public class BridgeLine : MonoBehaviour
{
    public Transform myTransform;

    private void Awake()
    {
        myTransform = transform;
    }
}
