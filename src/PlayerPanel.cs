/*
 * Each frame, once assignedPlayer is set, writes its name, points and health on three lines of
 * infoText.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerPanel : MonoBehaviour
{
    public Player assignedPlayer;
    public Image bgColor;
    public Text infoText;

    private void Update()
    {
        if (assignedPlayer != null)
            infoText.text = assignedPlayer.name + "\nPOINTS: " + assignedPlayer.playerPoints + "\nHP: " + assignedPlayer.healthPoints;
    }
}
