/*
 * On Awake, collects the direct children of stripesParent into an array, in their hierarchy order.
 */
using UnityEngine;
using DG.Tweening;

public class BackgroundFlickerEffect : MonoBehaviour
{
    public Transform stripesParent;
    Transform[] stripes;

    void Awake () {
        stripes = new Transform[stripesParent.childCount];
        for (int i = 0; i < stripesParent.childCount; i++)
        {
            stripes[i] = stripesParent.GetChild(i);
        }
    }
}
