/*
 * Exposes a public method that destroys the GameObject this component sits on.
 */
using UnityEngine;
using UnityEngine.UI;

public class LaserScript : MonoBehaviour
{

    public void DestroyLaser()
    {
        Destroy(gameObject);
    }
}
