/*
 * Keeps this object alive across scene loads when DontDestroyEnabled is true at Start.
 */
using UnityEngine;

public class MainSoundScript : MonoBehaviour
{
    public bool DontDestroyEnabled = true;

    void Start()
    {
        // シーンを切り替えても破棄しない
        if (DontDestroyEnabled)
        {
            DontDestroyOnLoad(this);
        }
    }
}
