/*
 * Flashes a set of UI line images in a success or failure color for half a second.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ActionLines : MonoBehaviour
{
    public Color correctColor;
    public Color errorColor;
    public Image[] actionLines;
    
    /// <summary>
    /// The color is set before the coroutine activates the images, so they never appear in the
    /// previous color.
    /// </summary>
    public void ShowLines (bool correct) {
        for (int i = 0; i < actionLines.Length; i++)
        {
            actionLines[i].color = correct ? correctColor : errorColor;
        }
        StartCoroutine(WaitToHide());
    }
    IEnumerator WaitToHide () {
        for (int i = 0; i < actionLines.Length; i++)
        {
            actionLines[i].gameObject.SetActive(true);
        }
        yield return new WaitForSeconds(0.5f);
        for (int i = 0; i < actionLines.Length; i++)
        {
            actionLines[i].gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Deactivates the lines at once; BattleMaster calls this in Awake so they start hidden.
    /// </summary>
    public void Hide () {
        for (int i = 0; i < actionLines.Length; i++)
        {
            actionLines[i].gameObject.SetActive(false);
        }
    }
}
