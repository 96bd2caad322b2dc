/*
 * Claws handle a crab's melee hits and its eating of food. Initialize must set the owner first, or
 * every trigger is ignored. ClearHitList opens a 0.5 s attack window and empties the hit list, so
 * within that window each other enabled Player is struck once: one with a shell gets
 * OnShellDrop(true), any other takes damage times multiplier with a 10-unit knockback. Food not
 * owned by the owner is eaten whenever touched, inside the window or not.
 */
using System.Collections.Generic;
using UnityEngine;

public class Claws : MonoBehaviour
{
    public float damage = 1f;
    public float multiplier = 1f;

    private Player owner;
    private float attackEndTime;
    private readonly List<Player> hitList = new List<Player>();

    public void Initialize(Player owner)
    {
        this.owner = owner;
    }

    public void ClearHitList()
    {
        hitList.Clear();
        attackEndTime = Time.time + 0.5f;
    }

    private void OnTriggerEnter(Collider other)
    {
        OnTriggerStay(other);
    }

    private void OnTriggerStay(Collider other)
    {
        if (owner == null)
            return;

        var food = other.GetComponent<Food>();
        if (food != null)
        {
            if (food.owner != owner)
                Eat(food);
            return;
        }

        var player = other.GetComponentInParent<Player>();
        // Before the first ClearHitList, attackEndTime is 0, so nothing is hit.
        if (player == null || !player.enabled || player == owner || hitList.Contains(player) || Time.time > attackEndTime)
            return;

        hitList.Add(player);
        if (player.shell != null)
        {
            player.OnShellDrop(true);
            return;
        }

        var knockback = (player.transform.position - owner.transform.position).normalized * 10f;
        player.TakeDamage(damage * multiplier, knockback, owner);
        owner.attackAudioSource.PlayOneShot(Singleton<AudioManager>.instance.attack);
    }

    private void Eat(Food food)
    {
        owner.AddHealthPoints(food.hpValue);
        owner.eatAudioSource.PlayOneShot(food.owner != null ? Singleton<AudioManager>.instance.eatPlayer : Singleton<AudioManager>.instance.eatFood);
        Destroy(food.gameObject);
    }
}
