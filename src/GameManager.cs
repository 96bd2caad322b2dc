/*
 * Runs one round. On start it gathers and shuffles spawn points, then either builds players from
 * lobby selections or takes the players already in the scene. Lobby players are created in the
 * pool, hooked to score events and sent through the respawn coroutine at once. Respawn hides a
 * player in the pool for three seconds, then moves it to a free spawn point under the spawned
 * parent. Update counts the round clock down and, at zero, shows the score panel and freezes time.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameManager : Singleton<GameManager>
{
    #region Fields

    [SerializeField] private List<Player> playerList = new List<Player>();
    /// <summary>
    /// Filled by AddPlayer with one zero entry per lobby player and raised by PlayerGainedPoint; a
    /// repeated playerID would make Add throw.
    /// </summary>
    public Dictionary<PlayerID, int> playerScores = new Dictionary<PlayerID, int>();
    [SerializeField] private Transform pool;
    [SerializeField] private Transform spawned;
    [SerializeField] private Transform spawnPointsTransform;
    [SerializeField] private List<SpawnPoint> spawnPoints = new List<SpawnPoint>();

    [Header("Prefabs")] [SerializeField] private GameObject playerPrefab;

    private bool isGameStarted = true;
    [SerializeField] private Text timeTextField;
    [SerializeField] private RectTransform endGamePanel;

    public float roundSecondsRemaining = 180f;

    #endregion Fields

    #region MonoBehaviour Messages

    private void Start()
    {
        // Only direct children carrying a SpawnPoint are collected.
        foreach (Transform sp in spawnPointsTransform)
        {
            var spawnPoint = sp.GetComponent<SpawnPoint>();
            if (spawnPoint != null)
                spawnPoints.Add(spawnPoint);
        }

        ShuffleSpawnPoints();
        StartGame();
    }

    void StartGame()
    {
        if (Singleton<LobbyManager>.instance)
        {
            SpawnPlayersFromLobby();
        }
        else
        {
            // Without a lobby, players placed in the scene are used as they are, with no score
            // entries or gain hookup made here.
            playerList = new List<Player>(FindObjectsOfType<Player>());
        }
    }

    private void SpawnPlayersFromLobby()
    {
        if (Singleton<LobbyManager>.instance)
        {
            // Scene players are cleared before lobby players are created.
            RemoveAllPlayers();
            var lobbyPlayers = Singleton<LobbyManager>.instance.GetActivePlayers();
            if (lobbyPlayers != null)
            {
                for (int i = 0; i < lobbyPlayers.Length; i++)
                {
                    AddPlayer(lobbyPlayers[i]);
                }
            }

            SceneManager.UnloadSceneAsync("Scenes/Lobby");
        }
    }

    void RemoveAllPlayers()
    {
        var existingPlayers = FindObjectsOfType<Player>();
        if (existingPlayers != null)
        {
            for (int i = 0; i < existingPlayers.Length; i++)
            {
                if (existingPlayers[i].onGainPoint != null)
                {
                    existingPlayers[i].onGainPoint -= PlayerGainedPoint;
                }

                Destroy(existingPlayers[i].gameObject);
            }
        }
    }

    #endregion MonoBehaviour Messages

    #region Public Methods

    public void Respawn(Player player)
    {
        player.gameObject.SetActive(false);
        player.isDead = false;
        // Parked under the pool while inactive; isDead is cleared now so the player is ready once
        // reactivated.
        player.transform.parent = pool;
        StartCoroutine(RespawnTimeCoroutine(player, 3));
    }

    IEnumerator RespawnTimeCoroutine(Player player, float time)
    {
        yield return new WaitForSeconds(time);
        player.transform.parent = spawned;
        SpawnPoint respawnPoint = GetRespawnPoint();
        player.transform.position = respawnPoint.transform.position;
        // The chosen point is marked taken at once, before any trigger reports the arriving
        // player.
        respawnPoint.IsActive = false;
        player.gameObject.SetActive(true);
        player.Init();
    }

    private SpawnPoint GetRespawnPoint()
    {
        // Takes the first active point in the shuffled list, falling back to the first entry when
        // none is active; an empty list throws here.
        SpawnPoint spawnPoint = spawnPoints[0];
        if (!spawnPoint.IsActive)
        {
            for (int i = 1; i < spawnPoints.Count; i++)
            {
                if (spawnPoints[i].IsActive)
                {
                    spawnPoint = spawnPoints[i];
                    break;
                }
            }
        }

        // Reshuffled after choosing so the next call sees a new order.
        ShuffleSpawnPoints();
        return spawnPoint;
    }

    /// <summary>
    /// Shuffle spawn point order every respawn to prevent respawning the same place
    /// </summary>
    private void ShuffleSpawnPoints()
    {
        spawnPoints = spawnPoints.OrderBy(x => Random.value).ToList();
    }

    #endregion Public Methods

    #region Private Methods

    private void AddPlayer(LobbyPlayer lobbyPlayer)
    {
        // The new player starts in the pool and stays inactive until the zero-second respawn
        // places it.
        var player = Instantiate(playerPrefab, pool).GetComponent<Player>();
        player.OnSpawn(lobbyPlayer);
        player.onGainPoint += PlayerGainedPoint;
        // The UI panel is found by the playerID text followed by "UI".
        var playerPanel = GameObject.Find(player.playerID + "UI");

        playerPanel.GetComponent<PlayerPanel>().assignedPlayer = player;
        playerPanel.GetComponent<PlayerPanel>().bgColor.color = new Color(lobbyPlayer.playerColor.r,
            lobbyPlayer.playerColor.g, lobbyPlayer.playerColor.b, 1);

        playerScores.Add(player.playerID, 0);

        playerList.Add(player);

        player.gameObject.SetActive(false);
        StartCoroutine(RespawnTimeCoroutine(player, 0));
    }

    private void PlayerGainedPoint(PlayerID playerId)
    {
        playerScores[playerId]++;
    }

    private void Update()
    {
        // Example: 125.4 seconds left shows "TIME: 2:05", with the zero added because the seconds
        // part is below 10; under 30 seconds the text turns red.
        if (roundSecondsRemaining > 0)
        {
            roundSecondsRemaining -= Time.deltaTime;
            timeTextField.text = "TIME: " + (int) (roundSecondsRemaining / 60) + ":";
            if ((int) (roundSecondsRemaining % 60) < 10)
                timeTextField.text += "0";
            timeTextField.text += (int) (roundSecondsRemaining % 60);
            if (roundSecondsRemaining < 30)
                timeTextField.color = Color.red;
        }
        else
        {
            endGame();
        }
    }

    void endGame()
    {
        endGamePanel.gameObject.SetActive(true);
        var text = "ROUND OVER\n scores: \n";
        foreach (Player p in playerList)
        {
            // Shows each player's own playerPoints rather than the playerScores dictionary.
            text += p.gameObject.name + ": " + p.playerPoints + "\n";
        }

        text += "LOSER: HUMANITY";
        endGamePanel.GetComponentInChildren<Text>().text = text;
        // A zero time scale stops the clock and any scaled-time waits.
        Time.timeScale = 0;
    }

    #endregion Private Methods
}
