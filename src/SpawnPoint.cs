/*
 * Marks the point taken while a collider on the Player layer with a Player component is inside its
 * trigger, and free again when one leaves.
 */
using UnityEngine;

public class SpawnPoint : MonoBehaviour
{
    [SerializeField]
    private bool isActive = true;
    public bool IsActive
    {
        get { return isActive; }
        set { isActive = value; }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.layer == LayerMask.NameToLayer("Player") &&
            other.gameObject.GetComponent<Player>())
        {
            isActive = false;
        }
    }

    /// <summary>
    /// Stay marks the point taken again when one player's exit freed it while another is still
    /// inside.
    /// </summary>
    private void OnTriggerStay(Collider other)
    {
        if (other.gameObject.layer == LayerMask.NameToLayer("Player") &&
            other.gameObject.GetComponent<Player>())
        {
            isActive = false;
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject.layer == LayerMask.NameToLayer("Player") &&
            other.gameObject.GetComponent<Player>())
        {
            isActive = true;
        }
    }
}
