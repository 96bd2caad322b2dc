/*
 * Sets every lobby UI row to the waiting state: a small PRESS label with its prompt image shown.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class LobbyUIManager : Singleton<LobbyUIManager>
{
    /// <summary>
    /// Indexed by LobbyPlayer.id, so rows follow lobbyPlayers order.
    /// </summary>
    public LobbyObjectUI[] lobbyObjectUI;
    // Start is called before the first frame update
    void Start()
    {
        for (int i = 0; i < lobbyObjectUI.Length; i++)
        {
            lobbyObjectUI[i].infoText.text = "PRESS";
            lobbyObjectUI[i].infoText.fontSize = 8;
            lobbyObjectUI[i].infoImage.gameObject.SetActive(true);
        }
    }
}

[System.Serializable]
public class LobbyObjectUI
{
    public TextMeshProUGUI infoText;
    public Image infoImage;
}
