/*
 * Builds input axis and button names for one controller by prefixing its number, so id 2 gives
 * "J2Horizontal" and "J2Dash".
 */
using UnityEngine;

public class Controller
{
    private int controllerID;

    public string horizontal;
    public string vertical;
    public string dash;
    public string menu;
    public Controller(int id)
    {
        controllerID = id;
        horizontal = "J" + controllerID + "Horizontal";
        vertical = "J" + controllerID + "Vertical";
        dash = "J" + controllerID + "Dash";
        menu = "J" + controllerID + "Menu";
    }
}
