/*
 * Drives the lobby. At start each slot gets its material, a Rewired input found by its playerID
 * and an index matching its UI row. Each frame a Confirm press marks that slot selected, and a
 * Menu press from any slot loads the Main and Arena scenes additively, once. GameManager later
 * reads the selected slots through GetActivePlayers.
 */
using System.Collections.Generic;
using UnityEngine;
using Rewired;
using UnityEngine.SceneManagement;

public class LobbyManager : Singleton<LobbyManager>
{

    public LobbyPlayer[] lobbyPlayers;
    /// <summary>
    /// Guards StartGame so repeated Menu presses load the scenes only once.
    /// </summary>
    bool starting = false;

    void Start()
    {
        for (int i = 0; i < lobbyPlayers.Length; i++)
        {
            lobbyPlayers[i].lobbyObject.Init(lobbyPlayers[i].material);
            lobbyPlayers[i].controller = InitPlayerInput((int)lobbyPlayers[i].playerID);
            // This index picks the matching LobbyUIManager row, so lobbyObjectUI needs at least as
            // many entries as lobbyPlayers.
            lobbyPlayers[i].id = i;
            if (Singleton<LobbyUIManager>.instance)
            {
                Singleton<LobbyUIManager>.instance.lobbyObjectUI[i].infoText.text = "PRESS";
                Singleton<LobbyUIManager>.instance.lobbyObjectUI[i].infoText.fontSize = 8;
                Singleton<LobbyUIManager>.instance.lobbyObjectUI[i].infoImage.gameObject.SetActive(true);
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        for (int i = 0; i < lobbyPlayers.Length; i++)
        {
            // A slot whose input failed to initialise stays null and is skipped.
            if (lobbyPlayers[i].controller != null && lobbyPlayers[i].controller.GetButtonDown("Confirm"))
            {
                lobbyPlayers[i].Select();
            }
        }
        for (int i = 0; i < lobbyPlayers.Length; i++)
        {
            if (lobbyPlayers[i].controller != null && lobbyPlayers[i].controller.GetButtonDown("Menu"))
            {
                StartGame();
            }
        }
    }

    /// <summary>
    /// Returns null, with a warning, when Rewired has no player for the id.
    /// </summary>
    PlayerInput InitPlayerInput(int playerID)
    {
        Rewired.Player player =ReInput.players.GetPlayer(playerID);
        if (player == null)
        {
            Debug.LogWarning("Player Input not initialized");
            return null;
        }
        return new PlayerInput(player);
    }

    /// <summary>
    /// Returns the selected slots in lobby order, or an empty array if none were picked.
    /// </summary>
    public LobbyPlayer[] GetActivePlayers()
    {
        List<LobbyPlayer> results = new List<LobbyPlayer>();
        for(int i = 0; i< lobbyPlayers.Length; i++)
        {
            if (lobbyPlayers[i].isSelected)
            {
                results.Add(lobbyPlayers[i]);
            }
        }
        return results.ToArray();
    }

    void StartGame()
    {
        if (!starting)
        {
            starting = true;
            Debug.Log("start game");

            SceneManager.LoadScene("Scenes/Main", LoadSceneMode.Additive);
            SceneManager.LoadScene("Scenes/Arena", LoadSceneMode.Additive);
        }
    }
}

[System.Serializable]
public class LobbyPlayer
{
    public PlayerID playerID;
    public string name;
    public bool isSelected;
    public Color playerColor;
    public PlayerInput controller;

    public Material material;
    public LobbyObject lobbyObject;
    public GameObject selectedObject;
    public int id;

    /// <summary>
    /// Starts the frozen model's animation and switches its UI row to READY; needs LobbyUIManager
    /// present.
    /// </summary>
    public void Select()
    {
        isSelected = true;
        lobbyObject.animator.speed = 1;
        Singleton<LobbyUIManager>.instance.lobbyObjectUI[id].infoImage.gameObject.SetActive(false);
        Singleton<LobbyUIManager>.instance.lobbyObjectUI[id].infoText.text = "READY";
        Singleton<LobbyUIManager>.instance.lobbyObjectUI[id].infoText.fontSize = 12;

        Debug.Log("select");
    }
}
