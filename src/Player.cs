/*
 * A Unity component that drives one crab fighter. Each frame it reads that player's input to hide,
 * rotate, attack and drop a carried shell, and it applies movement force during the physics step.
 * Health enters through AddHealthPoints and TakeDamage. Crossing a health threshold calls
 * ChangeSize, which awards a point, sets speed and claw damage for the new stage, and drops any
 * equipped shell. OnShellEquip and OnShellDrop toggle the base shell collider and the claw
 * multiplier, and collisions with shells worn by other crabs apply damage or knockback. A lethal
 * hit leads to Death and SpawnCorpse, which leave an edible copy and ask the game manager to
 * respawn this player.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;


[RequireComponent(typeof(Rigidbody))]
public class Player : MonoBehaviour
{
    /// <summary>
    /// Defaults to an empty lambda so GainPoint can invoke it without a null check; subscribers
    /// receive this player's ID.
    /// </summary>
    public Action<PlayerID> onGainPoint = playerID => { };
    // movement
    public float moveForce = 100f;
    public float rotationSpeed = 5f;
    /// <summary>
    /// Multiplies both movement force and animation speed; ChangeSize sets it from 1 at size 1 down
    /// to 0.65 at size 5.
    /// </summary>
    private float speed = 1f;

    // references
    public PlayerID playerID;
    [SerializeField] private Transform shellPivot;
    [SerializeField] private Collider crabCollider;
    [SerializeField] private Collider baseShellCollider;
    [SerializeField] private FlashRed flashRed;
    private Rewired.Player rewiredPlayer;
    private PlayerInput playerInput;
    private Animator animator;
    public Claws claws;
    public Shell shell;
    private Rigidbody rigidbody;
    /// <summary>
    /// Size stage from 1 to 5; OnShellEquip only accepts a shell whose RequiredSize equals this
    /// value.
    /// </summary>
    public int crabCurrentSize = 1;
    private bool sideMoving;

    [HideInInspector] public bool isDead = false;
    private bool hiding;
    /// <summary>
    /// Together with targetSize, this drives the gradual scale change in Update; growingSpeed is in
    /// scale units per second.
    /// </summary>
    private bool growing = false;
    private float growingSpeed = 1f;
    private float targetSize;
    [SerializeField] private GameObject hitBubblePrefab;
    /// <summary>
    /// TakeDamage adds one bubble per hit; Death destroys them after half a second and empties the
    /// list.
    /// </summary>
    public List<GameObject> hitBubbles;

    // hp
    public float healthPoints { get; internal set; }

    public int playerPoints { get; private set; }

    public AudioSource attackAudioSource;
    public AudioSource eatAudioSource;
    public AudioSource shellAudioSource;
    public AudioSource damageAudioSource;
    /// <summary>
    /// OnSpawn replaces the first material of each mesh with the lobby player's material.
    /// </summary>
    public SkinnedMeshRenderer[] meshes;

    public Rigidbody GetRigidbody => rigidbody;

    private void Awake()
    {
        rigidbody = GetComponent<Rigidbody>();
        animator = GetComponentInChildren<Animator>();
    }

    private void Start()
    {
        // Start builds input from Rewired only when OnSpawn has not already supplied a controller,
        // using playerID's integer value as the Rewired index. If no Rewired player is found,
        // Start returns early, so claws are never set up and Init never runs.
        if (playerInput == null)
        {
            rewiredPlayer = Rewired.ReInput.players.GetPlayer((int)playerID);
            if (rewiredPlayer == null)
            {
                Debug.LogWarning("Player Input not initialized");
                return;
            }
            playerInput = new PlayerInput(rewiredPlayer);
        }

        claws = GetComponentInChildren<Claws>();
        claws.Initialize(this);
        baseShellCollider.enabled = true;
        Init();
    }

    public GameObject[] playerColliderObjects;

    public void OnSpawn(LobbyPlayer lobbyPlayer)
    {
        playerID = lobbyPlayer.playerID;
        playerInput = lobbyPlayer.controller;
        name = lobbyPlayer.name;

        // Each player gets its own layer, 12 through 15; any other ID leaves the collider objects
        // on layer 0.
        int layer = 0;
        switch (playerID)
        {
            case PlayerID.player_1:
                layer = 12;
                break;
            case PlayerID.player_2:
                layer = 13;
                break;
            case PlayerID.player_3:
                layer = 14;
                break;
            case PlayerID.player_4:
                layer = 15;
                break;
        }

        foreach (var playerColliderObject in playerColliderObjects)
        {
            playerColliderObject.layer = layer;
        }

        for (int i = 0; i < meshes.Length; i++)
        {
            // Renderer.materials returns an array copy, so the edited array must be assigned back
            // for the change to take effect.
            Material[] mats = meshes[i].materials;
            mats[0] = lobbyPlayer.material;
            meshes[i].materials = mats;
        }

        flashRed.Init();
    }

    public Material crabEyes;

    /// <summary>
    /// Resets to size 1 with 10 HP. Because size is 1, ChangeSize awards no point here, but it
    /// still drops any shell.
    /// </summary>
    public void Init()
    {
        isDead = false;
        crabCurrentSize = 1;
        healthPoints = 10f;
        ChangeSize(1f, 1);
    }

    /// <summary>
    /// The thresholds are checked in ascending order, so one large gain can pass several stages,
    /// and each stage calls ChangeSize and awards a point. For example, 10 HP at size 1 plus 8
    /// gives 18, which passes 12, 14 and 17 and ends at size 4 with three points. The cap of 20 is
    /// applied after the checks, and losing health never shrinks the crab here.
    /// </summary>
    public void AddHealthPoints(float hpValue)
    {
        healthPoints += hpValue;
        if (healthPoints >= 12f && crabCurrentSize < 2)
        {
            ChangeSize(1.2f, 2);
        }
        if (healthPoints >= 14f && crabCurrentSize < 3)
        {
            ChangeSize(1.45f, 3);
        }
        if (healthPoints >= 17f && crabCurrentSize < 4)
        {
            ChangeSize(1.7f, 4);
        }
        if (healthPoints >= 20f && crabCurrentSize < 5)
        {
            ChangeSize(2f, 5);
        }
        if (healthPoints > 20f)
        {
            healthPoints = 20f;
        }
    }

    /// <summary>
    /// Claw stats are set only once claws exists, which Start assigns. Any equipped shell is
    /// dropped because shells are bound to a required size.
    /// </summary>
    private void ChangeSize(float scale, int size)
    {
        Debug.Log(gameObject.name+"GROWS!, size: "+ size);
        if (size != 1)
        {
            GainPoint();
        }

        targetSize = scale;
        growing = true;
        crabCurrentSize = size;
        if (claws)
        {
            switch (size)
            {
                case 1:
                    speed = 1f;
                    claws.damage = 1f;
                    break;
                case 2:
                    speed = 0.95f;
                    claws.damage = 1.15f;
                    break;
                case 3:
                    speed = 0.85f;
                    claws.damage = 1.35f;
                    break;
                case 4:
                    speed = 0.75f;
                    claws.damage = 1.6f;
                    break;
                case 5:
                    speed = 0.65f;
                    claws.damage = 2f;
                    break;
            }
        }

        // Larger stages lower this value, so bigger crabs also animate their attacks more slowly.
        animator.SetFloat("AttackSpeed", speed);
        
        if (shell != null)
        {
            OnShellDrop(false);
        }
    }

    private void Update()
    {
        if (growing)
        {
            // Scale always steps upward and clamps at the target. Shrinking back is therefore
            // immediate: at scale 2 with a target of 1, the first step exceeds 1 and snaps to 1.
            float newScale = transform.localScale.x;
            newScale += growingSpeed * Time.deltaTime;
            if (newScale > targetSize)
            {
                newScale = targetSize;
                growing = false;
            } 
            transform.localScale = new Vector3(newScale, newScale, newScale);
        }

        // Hide runs every frame, even while hiding, so the button release can be detected. While
        // hiding, rotation, attack, drop and the animation speed update are all skipped.
        Hide();
        if (hiding)
        {
            return;
        }
        Rotate();
        Attack();
        Drop();

        // animations
        if (rigidbody.velocity.magnitude > 0.5f)
        {
            animator.SetFloat("Speed", speed);
        }
        else
        {
            animator.SetFloat("Speed", 0f);
        }
    }

    /// <summary>
    /// Movement forces are applied in the physics step; they are skipped while hiding because the
    /// body is kinematic then.
    /// </summary>
    private void FixedUpdate()
    {
        if (hiding)
        {
            return;
        }
        Move();
    }

    private void Hide()
    {
        if (playerInput.GetButtonDown("Hide"))
        {
            // Disabling the crab collider and making the body kinematic stops it from moving under
            // forces while hidden.
            hiding = true;
            animator.SetTrigger("Hide");
            crabCollider.enabled = false;
            rigidbody.isKinematic = true;
        }

        if (hiding && playerInput.GetButtonUp("Hide"))
        {
            hiding = false;
            animator.SetTrigger("Reveal");
            crabCollider.enabled = true;
            rigidbody.isKinematic = false;
        }
    }

    private void Move()
    {
        Vector3 moveVector = new Vector3(playerInput.GetAxis("MoveHorizontal"), 0, playerInput.GetAxis("MoveVertical"));
        // An angle between 45 and 135 degrees from facing counts as sideways and earns 1.5x force.
        // Facing +z and pushing +x gives 90 degrees, which counts as sideways; pushing straight
        // back gives 180, which does not.
        float angle = Vector3.Angle(moveVector, transform.forward);
        sideMoving = angle > 45 && angle < 135;

        Debug.DrawRay(transform.position, transform.forward * 5f, Color.green);
        Debug.DrawRay(transform.position, moveVector * 5f, Color.green);
        
        float additionalSpeed = sideMoving ? 1.5f : 1f;
        
        // At size 3, with full sideways input, the force is 100 * 1.5 * 0.85 = 127.5.
        rigidbody.AddForce(moveVector * moveForce * additionalSpeed * speed);
    }

    private void Rotate()
    {
        Vector3 rotateVector = Vector3.zero;
        // With keyboard or mouse the crab faces the cursor's raycast hit, flattened to the crab's
        // height; a gamepad uses the look stick instead. A missed raycast leaves the vector zero
        // and the rotation unchanged.
        if (playerInput.IsUsingKeyboard())
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            if (Physics.Raycast(ray, out var raycastHit, Mathf.Infinity))
            {
                rotateVector = new Vector3(raycastHit.point.x, transform.position.y, raycastHit.point.z) - transform.position;
            }
        }
        else
        {
            rotateVector = new Vector3(playerInput.GetAxisRaw("LookHorizontal"), 0, playerInput.GetAxisRaw("LookVertical"));
        }
        
        if (rotateVector == Vector3.zero) return;
        
        // A rotationSpeed of zero or less snaps to the target. Otherwise the Lerp factor is
        // rotationSpeed * deltaTime, so 5 * 0.016 closes about 8% of the remaining turn per frame.
        if (rotationSpeed <= 0)
        {
            transform.rotation = Quaternion.LookRotation(rotateVector);
        }
        else
        {
            transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(rotateVector), rotationSpeed * Time.deltaTime);
        }
    }

    private void Attack()
    {
        if (playerInput.GetButtonDown("Attack"))
        {
            // Resets the claws' hit list at the start of each new attack.
            claws.ClearHitList();
            animator.SetTrigger("Attack");
        }
    }

    private void Drop()
    {
        if (playerInput.GetButtonDown("Drop"))
        {
            OnShellDrop(false);
        }
    }

    /// <summary>
    /// At zero HP or below, the source, if any, gets a point before Death runs, and a lethal hit
    /// applies no knockback. A non-lethal hit flashes red and knocks the crab back.
    /// </summary>
    public void TakeDamage(float damage, Vector3 knockbackForce, Player damageSource)
    {
        healthPoints -= damage;
        damageAudioSource.PlayOneShot(Singleton<AudioManager>.instance.takeDamage);
        Debug.LogWarning("player take hit! hp: "+ healthPoints);
        hitBubbles.Add(Instantiate(hitBubblePrefab, transform.position, hitBubblePrefab.transform.rotation));

        if (healthPoints <= 0)
        {
            if (damageSource)
            {
                damageSource.GainPoint();
            }
            Death(true, damageSource);
        }
        else
        {
            flashRed.Flash();
            KnockBack(knockbackForce);
        }
    }

    /// <summary>
    /// Impulse mode applies the whole force at once as a mass-scaled velocity change.
    /// </summary>
    public void KnockBack(Vector3 force)
    {
        rigidbody.AddForce(force, ForceMode.Impulse);
        Debug.Log("Knockback");
    }

    public void OnShellEquip(Shell shell)
    {
        // Rejects a null shell, a second shell while one is already worn, and any shell whose
        // required size differs from the current size.
        if (shell == null || this.shell != null || shell.RequiredSize != crabCurrentSize) return;
        shellAudioSource.PlayOneShot(Singleton<AudioManager>.instance.shellEquip);
        this.shell = shell;
        baseShellCollider.enabled = false;
        shell.SetOwner(this);
        // The shell becomes kinematic and is parented to the pivot, so it follows the crab instead
        // of simulating on its own.
        shell.GetRigidbody.isKinematic = true;
        shell.transform.SetParent(shellPivot);
        shell.transform.position = shellPivot.position;
        shell.transform.rotation = shellPivot.rotation;
        
        ChangeAbilitiesOnEquip(shell.shellType);
    }
    
    /// <summary>
    /// Only SKULL changes abilities, by doubling the claw multiplier; the other listed types do
    /// nothing and any other value throws. ChangeAbilitiesOnDrop mirrors these cases.
    /// </summary>
    private void ChangeAbilitiesOnEquip(EShellType shellType)
    {
        switch (shellType)
        {
            case EShellType.SKULL:
                claws.multiplier = 2f;
                break;
            case EShellType.CUP:
                break;
            case EShellType.BOTTLE:
                break;
            case EShellType.TENNIS:
                break;
            case EShellType.RUBBER:
                break;
            default:
                throw new ArgumentOutOfRangeException(nameof(shellType), shellType, null);
        }
    }

    /// <summary>
    /// Reverses OnShellEquip. The destroy flag chooses between breaking the shell with its sound
    /// and dropping it with the drop sound. The field is cleared last because the calls before it
    /// still read it.
    /// </summary>
    public void OnShellDrop(bool destroy)
    {
        if (shell == null)
        {
            return;
        }
        
        baseShellCollider.enabled = true;
        shell.SetOwner(null);
        shell.GetRigidbody.isKinematic = false;
        shell.transform.SetParent(null);
        ChangeAbilitiesOnDrop(shell.shellType);
        if (destroy)
        {
            shell.OnShellDestroy();
            shellAudioSource.PlayOneShot(Singleton<AudioManager>.instance.shellBreak);
        }
        else
        {
            shellAudioSource.PlayOneShot(Singleton<AudioManager>.instance.shellDrop);
        }
        shell = null;
    }
    
    private void ChangeAbilitiesOnDrop(EShellType shellType)
    {
        switch (shellType)
        {
            case EShellType.SKULL:
                claws.multiplier = 1f;
                break;
            case EShellType.CUP:
                break;
            case EShellType.BOTTLE:
                break;
            case EShellType.TENNIS:
                break;
            case EShellType.RUBBER:
                break;
            default:
                throw new ArgumentOutOfRangeException(nameof(shellType), shellType, null);
        }
    }

    private void OnCollisionEnter(Collision other)
    {
        // check for other shell
        var otherShell = other.gameObject.GetComponentInParent<Shell>();
        // Contacts that are not shells, and this crab's own shell, are ignored.
        if (otherShell == null || otherShell.Owner == this) return;
        
        // push back
        var direction = (transform.position - otherShell.transform.position).normalized;
        // Only a shell worn by another crab has any effect; loose shells do nothing.
        if (otherShell.Owner != null)
        {
            switch (otherShell.shellType)
            {
                // ignore while player is in the shell
                case EShellType.CUP:
                case EShellType.SKULL:
                    break;
                    
                case EShellType.BOTTLE:
                    // The damage is the shell's attack value and the knockback is the wearer's
                    // velocity times 7, with the wearer credited as the source.
                    TakeDamage(otherShell.attack, otherShell.Owner.GetRigidbody.velocity * 7f, otherShell.Owner);
                    break;
                case EShellType.RUBBER:
                    if (otherShell.Owner != this)
                    {
                        // Pushes this crab away from the shell: 60 for rubber, 40 for tennis.
                        KnockBack(direction * 60f);
                    }
                    break;
                
                // knockback on hit
                case EShellType.TENNIS:
                    KnockBack(direction * 40f);
                    break;
            }
        }
    }

    /// <summary>
    /// Each call costs a point. A corpse is spawned only while isDead is false, and SpawnCorpse
    /// sets it, so later calls spawn no more corpses.
    /// </summary>
    public void Death(bool makeCorpse, Player damageSource)
    {
        playerPoints -= 1;
        flashRed.DeathReset();

        foreach(GameObject hitBubble in hitBubbles)
        {
            Destroy(hitBubble, 0.5f);
        }
        hitBubbles.Clear();

        if (isDead == false && makeCorpse)
            StartCoroutine(SpawnCorpse(damageSource));
    }


    private IEnumerator SpawnCorpse(Player damageSource)
    {
        // The shell is dropped before cloning so the corpse copy does not carry it.
        OnShellDrop(false);
        isDead = true;
        // Deactivating first makes the clone inactive as well; its Player component is disabled
        // right after activation, so the corpse does not act as a player.
        gameObject.SetActive(false);
        GameObject corpse = Instantiate(gameObject, transform.position, transform.rotation);
        corpse.SetActive(true);
        corpse.GetComponent<Player>().enabled = false;
        corpse.GetComponentInChildren<Animator>().SetTrigger("Death");
        // add food script to corpse
        Food food = corpse.AddComponent<Food>();
        // Eating the corpse gives 0.5 HP.
        food.owner = this;
        food.hpValue = 0.5f;

        // The KillParticle component is added only when no player caused the death.
        if (damageSource == null)
            corpse.AddComponent<KillParticle>();
        
        Singleton<GameManager>.instance.Respawn(this);
        yield return null;
    }

    /// <summary>
    /// Used both for growth stages and for kills; it notifies onGainPoint subscribers.
    /// </summary>
    private void GainPoint()
    {
        playerPoints += 1;
        onGainPoint(playerID);
    }
}
