/*
 * Destroys the GameObject this component is attached to on request.
 */
using UnityEngine;

public class SelfDestroyer : MonoBehaviour
{
    public void DestroySelf()
    {
        Destroy(gameObject);
    }
}
