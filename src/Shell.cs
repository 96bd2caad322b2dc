/*
 * Awake caches the required Rigidbody. While Owner is unset, a collision with an enabled Player
 * calls OnShellEquip on it. Once SetOwner has set Owner, collisions are ignored.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class Shell : MonoBehaviour
{
    public EShellType shellType;
    /// <summary>
    /// Serialized but private; Scenes.Arena writes it by name with values 1 to 3.
    /// </summary>
    [SerializeField] private int requiredSize = 1;
    public float attack;
    private Rigidbody rigidbody;

    public int RequiredSize => requiredSize;
    public Player Owner { get; private set; }
    public Rigidbody GetRigidbody => rigidbody;

    private void Awake()
    {
        rigidbody = GetComponent<Rigidbody>();
    }

    public void SetOwner(Player player)
    {
        Owner = player;
    }

    public void OnShellDestroy()
    {
        Destroy(gameObject);
    }

    private void OnCollisionEnter(Collision collision)
    {
        var player = collision.gameObject.GetComponentInParent<Player>();
        // a corpse keeps its Player disabled: only living crabs are offered the shell
        if (Owner == null && player != null && player.enabled)
        {
            player.OnShellEquip(this);
        }
    }
}
