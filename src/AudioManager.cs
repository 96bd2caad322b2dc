/*
 * Holds the shared sound clips and keeps them alive across scene loads.
 */
using UnityEngine;

public class AudioManager : Singleton<AudioManager>
{

    public AudioClip eatPlayer, eatFood, shellEquip, shellBreak, shellDrop, attack, takeDamage;

    void Start()
    {
        DontDestroyOnLoad(this);
    }

}
