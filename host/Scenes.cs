// Does the engine's part: builds the game's scenes in code, fields set as the inspector would, the art blank placeholders.
using System.Collections.Generic;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// These arrays are indexed by player 0 to 3, so player 2 is Green, colour (0, 1, 0), spawning
    /// at (-10, 0, 10).
    /// </summary>
    static readonly string[] names = { "Red", "Blue", "Green", "Yellow" };
    static readonly Color[] colors = { new Color(1, 0, 0), new Color(0, 0, 1), new Color(0, 1, 0), new Color(1, 1, 0) };
    public static readonly Vector3[] spawnPositions = { new Vector3(-10, 0, -6), new Vector3(10, 0, -6), new Vector3(-10, 0, 10), new Vector3(10, 0, 10) };

    public static void Register()
    {
        // the project's layer settings: crabs, and the four layers of the players' claws
        LayerMask.layerNames[8] = "Player";
        // Layers 12 to 15 become Claws1 to Claws4, one per player.
        for (int i = 0; i < 4; i++) LayerMask.layerNames[12 + i] = "Claws" + (i + 1);
        // Keys must match the names passed to Host.Start, since LoadScene looks builders up by
        // exact name.
        SceneManager.builders["Scenes/Lobby"] = Lobby;
        SceneManager.builders["Scenes/Main"] = MainScene;
        SceneManager.builders["Scenes/Arena"] = Arena;
    }

    static GameObject Make(string name, GameObject parent = null, Vector3 position = default)
    {
        var g = new GameObject(name);
        g.transform.SetParent(parent?.transform);
        g.transform.localPosition = position;
        return g;
    }

    /// <summary>
    /// Only non-public instance fields are found; a misspelled or public field name gives a null
    /// FieldInfo and a NullReferenceException.
    /// </summary>
    static void Set(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);

    static SkinnedMeshRenderer Mesh(GameObject g, Material material)
    {
        var mesh = g.AddComponent<SkinnedMeshRenderer>();
        mesh.materials = new[] { material };
        return mesh;
    }

    /// <summary>
    /// GetFields returns only public fields, and each public AudioClip field of AudioManager gets a
    /// clip named after that field.
    /// </summary>
    static void Audio()
    {
        var audio = Make("AudioManager");
        var manager = audio.AddComponent<AudioManager>();
        audio.AddComponent<DontDestroyOnLoad>();
        foreach (var field in typeof(AudioManager).GetFields())
            if (field.FieldType == typeof(AudioClip)) field.SetValue(manager, new AudioClip(field.Name));
    }

    static void Lobby()
    {
        // LobbyManager's players and LobbyUIManager's entries are filled at the same index i, so
        // slot i's crab and info text belong together.
        var manager = Make("LobbyManager").AddComponent<LobbyManager>();
        var ui = Make("LobbyUI").AddComponent<LobbyUIManager>();
        manager.lobbyPlayers = new LobbyPlayer[4];
        ui.lobbyObjectUI = new LobbyObjectUI[4];
        for (int i = 0; i < 4; i++)
        {
            var crab = Make("LobbyCrab" + (i + 1), null, new Vector3(i * 3, 0, 0)).AddComponent<LobbyObject>();
            // One material per crab, used by its mesh and also stored in its LobbyPlayer.
            var material = new Material(names[i] + "Crab") { color = colors[i] };
            crab.meshes = new[] { Mesh(crab.gameObject, material) };
            crab.animator = crab.gameObject.AddComponent<Animator>();
            manager.lobbyPlayers[i] = new LobbyPlayer { playerID = (PlayerID)i, name = names[i], playerColor = colors[i], material = material, lobbyObject = crab };
            var info = Make("LobbyInfo" + (i + 1), ui.gameObject);
            ui.lobbyObjectUI[i] = new LobbyObjectUI { infoText = info.AddComponent<TextMeshProUGUI>(), infoImage = info.AddComponent<Image>() };
        }
        Audio();
    }

    static void MainScene()
    {
        var prefabs = Make("Prefabs");
        var hitBubble = Make("HitBubble", prefabs);
        // The template crab and the two scene crabs below all reference this same hitBubble
        // object.
        var prefab = Crab("Crab", prefabs, default, hitBubble);
        prefabs.SetActive(false);

        var manager = Make("GameManager").AddComponent<GameManager>();
        var spawnPoints = Make("SpawnPoints");
        // One spawn point per entry of spawnPositions, each with a 2-unit cube trigger.
        foreach (var position in spawnPositions)
        {
            var point = Make("SpawnPoint", spawnPoints, position);
            point.AddComponent<SpawnPoint>();
            var trigger = point.AddComponent<BoxCollider>();
            trigger.isTrigger = true;
            trigger.size = new Vector3(2, 2, 2);
        }
        var canvas = Make("Canvas");
        var endGamePanel = Make("EndGamePanel", canvas);
        Make("EndGameText", endGamePanel).AddComponent<Text>();
        endGamePanel.SetActive(false);
        for (int i = 1; i <= 4; i++)
        {
            var panel = Make("player_" + i + "UI", canvas).AddComponent<PlayerPanel>();
            panel.bgColor = panel.gameObject.AddComponent<Image>();
            panel.infoText = Make("player_" + i + "Info", panel.gameObject).AddComponent<Text>();
        }
        Set(manager, "pool", Make("Pool").transform);
        Set(manager, "spawned", Make("Spawned").transform);
        Set(manager, "spawnPointsTransform", spawnPoints.transform);
        Set(manager, "playerPrefab", prefab.gameObject);
        Set(manager, "timeTextField", Make("Timer", canvas).AddComponent<Text>());
        // endGamePanel receives a RectTransform added to the panel object, not the GameObject
        // itself.
        Set(manager, "endGamePanel", endGamePanel.AddComponent<RectTransform>());

        // Height 50 above the floor; the camera looks straight down, so mouse x and y land on
        // world x and z.
        Make("Camera", null, new Vector3(0, 50, 0)).AddComponent<Camera>();
        // Only two crabs are placed in the scene: players 1 and 2, at x = -4 and 4.
        Crab("Crab1", null, new Vector3(-4, 0, 0), hitBubble).playerID = PlayerID.player_1;
        Crab("Crab2", null, new Vector3(4, 0, 0), hitBubble).playerID = PlayerID.player_2;
        Audio();
    }

    /// <summary>
    /// Builds a crab on the Player layer with a Rigidbody, a radius-1 body, a Model child holding
    /// the mesh, claw and BaseShell triggers and four audio sources, then fills private fields by
    /// name.
    /// </summary>
    static Player Crab(string name, GameObject parent, Vector3 position, GameObject hitBubble)
    {
        var crab = Make(name, parent, position);
        crab.layer = LayerMask.NameToLayer("Player");
        crab.AddComponent<Rigidbody>().drag = 10;
        var body = crab.AddComponent<SphereCollider>();
        body.radius = 1;
        var player = crab.AddComponent<Player>();
        var model = Make("Model", crab);
        model.AddComponent<Animator>();
        player.meshes = new[] { Mesh(model, new Material(name + "Body") { color = new Color(1, 0.5f, 0) }) };
        // The claw trigger sits 1 unit ahead on local z and shares the crab's Rigidbody with the
        // body, so the physics step never pairs the two.
        var claws = Make("Claws", crab, new Vector3(0, 0, 1));
        var reach = claws.AddComponent<SphereCollider>();
        reach.isTrigger = true;
        reach.radius = 1;
        player.claws = claws.AddComponent<Claws>();
        player.playerColliderObjects = new[] { claws };
        var baseShell = Make("BaseShell", crab).AddComponent<SphereCollider>();
        baseShell.isTrigger = true;
        var flashRed = crab.AddComponent<FlashRed>();
        // FlashRed gets the very same array as the Player, so both work on one mesh list.
        flashRed.meshes = player.meshes;
        player.attackAudioSource = crab.AddComponent<AudioSource>();
        player.eatAudioSource = crab.AddComponent<AudioSource>();
        player.shellAudioSource = crab.AddComponent<AudioSource>();
        player.damageAudioSource = crab.AddComponent<AudioSource>();
        player.hitBubbles = new List<GameObject>();
        Set(player, "shellPivot", Make("ShellPivot", crab, new Vector3(0, 0.5f, 0)).transform);
        Set(player, "crabCollider", body);
        Set(player, "baseShellCollider", baseShell);
        Set(player, "flashRed", flashRed);
        Set(player, "hitBubblePrefab", hitBubble);
        return player;
    }

    /// <summary>
    /// Walls 2 thick put the inner faces at x -40 and 17 and z -16 and 22, the noted range widened
    /// by 2, half the cage trigger's 4-unit side.
    /// </summary>
    static void Arena()
    {
        // the border around the area that the cage moves in (x -38 to 15, z -14 to 20)
        foreach (var (position, size) in new[] { (new Vector3(-41, 0, 3), new Vector3(2, 10, 40)), (new Vector3(18, 0, 3), new Vector3(2, 10, 40)),
                     (new Vector3(-11.5f, 0, -17), new Vector3(61, 10, 2)), (new Vector3(-11.5f, 0, 23), new Vector3(61, 10, 2)) })
            Make("areaBorder", null, position).AddComponent<BoxCollider>().size = size;

        var cage = Make("Cage", null, new Vector3(-30, 0, 15));
        cage.AddComponent<CageBehaviour>().gates = Make("Gates", cage, new Vector3(0, 7, 0)).transform;
        var cageBody = cage.AddComponent<Rigidbody>();
        // With mass 5000, AddForce moves the cage 5000 times less than a mass-1 body.
        cageBody.mass = 5000;
        cageBody.drag = 0.5f;
        var cageTrigger = cage.AddComponent<BoxCollider>();
        cageTrigger.isTrigger = true;
        cageTrigger.size = new Vector3(4, 4, 4);

        for (int i = 0; i < 6; i++)
        {
            // Six foods at z 3 with x -6, -3, 0, 3, 6 and 9; indices 4 and 5 are ThinkingFood.
            var food = Make(i < 4 ? "Food" : "ThinkingFood", null, new Vector3(-6 + 3 * i, 0, 3)).AddComponent<Food>();
            food.hpValue = 2;
            food.speed = 5;
            food.thinks = i >= 4;
            food.gameObject.AddComponent<SphereCollider>();
            // Only thinking food gets a Rigidbody, so plain food is paired by the physics step
            // only with colliders that have one.
            if (food.thinks) food.gameObject.AddComponent<Rigidbody>().drag = 1;
        }
        for (int i = 0; i < 5; i++)
        {
            // One shell per EShellType value 0 to 4, named after it, placed at x -6 to 6 on z -3.
            var shell = Make(((EShellType)i).ToString(), null, new Vector3(-6 + 3 * i, 0, -3)).AddComponent<Shell>();
            shell.gameObject.AddComponent<Rigidbody>().drag = 5;
            shell.gameObject.AddComponent<SphereCollider>();
            shell.shellType = (EShellType)i;
            shell.attack = 3;
            // requiredSize by index: SKULL and CUP 1, BOTTLE and TENNIS 2, RUBBER 3.
            Set(shell, "requiredSize", new[] { 1, 1, 2, 2, 3 }[i]);
        }
    }
}
