/*
 * Editor context menu entries that switch AudioMaster music, passing the fade-out time first and
 * the fade-in time second.
 */
using UnityEngine;

public class AudioMasterTester : MonoBehaviour
{
    public float fadeIn;
    public float fadeOut;
    [ContextMenu("Main song")]
    void StartMainSong () {
        AudioMaster.StartMainSong(fadeOut, fadeIn);
    }
    [ContextMenu("Battle song")]
    void StartBattleSong () {
        AudioMaster.StartBattleSong(fadeOut, fadeIn);
    }
}
