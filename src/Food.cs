/*
 * Gives food a random heading and, when thinks is set, makes it wander: every 0.1 seconds it is
 * pushed along local x by speed, and every five to nine pushes it gets a random yaw torque within
 * a third of speed. Wandering food that hits the area border turns around and is pushed again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Food : MonoBehaviour
{
    public float hpValue;
    public bool floats;
    public float speed;
    public bool thinks;
    public Player owner;

    void Start()
    {
        transform.Rotate(0,Random.Range(0,360),0);
        if(thinks)
            StartCoroutine(think());
    }

    IEnumerator think()
    {
        // The first turn comes after three pushes; later gaps are drawn afresh.
        var timeToRotate = 3;
        while (true)
        {
            yield return new WaitForSeconds(0.1f);
            transform.GetComponent<Rigidbody>().AddRelativeForce(new Vector3(speed, 0, 0));
            if (--timeToRotate == 0)
            {
                timeToRotate = Random.Range(5, 10);
                var val = Random.Range(-speed/3,speed/3);
                var sign = Random.value > .5f ? 1 : -1;
                transform.GetComponent<Rigidbody>().AddTorque(new Vector3(0, val, 0));
            }
        }
    }
    
    void Update()
    {
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (!thinks)
            return;
        if (collision.other.name == "areaBorder")
        {
            Debug.Log("food collide WITH BORDER");
            transform.Rotate(0,-180,0);
            transform.GetComponent<Rigidbody>().AddRelativeForce(new Vector3(speed, 0, 0));
        }
    }
}
