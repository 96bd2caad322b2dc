/*
 * Runs a cage that lowers its gates, rises by force until above height 30, then waits two to four
 * seconds and reappears at a random spot and heading with its gates raised. A player touching its
 * trigger while no cycle is running takes 20 damage and starts a new cycle.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CageBehaviour : MonoBehaviour
{
    public Transform gates;
    /// <summary>
    /// Set by execute and cleared only at the end of moveupanddown, so a second player cannot
    /// restart a running cycle.
    /// </summary>
    bool executing = false;

    void Start()
    {
        StartCoroutine(moveupanddown());
    }

    void execute(Player p)
    {
        executing = true;
        p.TakeDamage(20, Vector3.zero, null);
        StartCoroutine(moveupanddown());
    }

    IEnumerator moveupanddown()
    {
        while (gates.transform.localPosition.y > 0)
        {
            gates.transform.localPosition = Vector3.MoveTowards(gates.transform.localPosition, Vector3.zero, 0.5f);
            yield return null;
        }

        while (transform.position.y < 30)
        {
            transform.GetComponent<Rigidbody>().AddForce(0, 100000, 0);
            yield return null;
        }

        yield return new WaitForSeconds(Random.Range(2, 5));
        transform.position = new Vector3(Random.Range(-38, 15), 30, Random.Range(-14, 20));
        transform.Rotate(0, Random.Range(-180, 180), 0);
        gates.transform.localPosition = new Vector3(0, 7, 0);
        executing = false;
    }

    private void OnTriggerEnter(Collider other)
    {
        var player = other.GetComponent<Player>();
        if (player != null)
        {
            Debug.LogWarning("Player Enter Cage!!! " + player.name);
            if (!executing)
            {
                execute(player);
            }
        }
    }
}
