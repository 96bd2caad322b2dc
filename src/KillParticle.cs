/*
 * Destroys its GameObject two seconds after Start.
 */
using UnityEngine;

public class KillParticle : MonoBehaviour
{
    private void Start()
    {
        Destroy(gameObject, 2f);
    }
}
