/*
 * Bobs the object up by distance and back forever, relative to its start, after an optional delay.
 */
using UnityEngine;
using DG.Tweening;

public class FloatObject : MonoBehaviour
{
    public float delay = 0;
    public float time = 1;
    public float distance = 0.25f;
    void Start () {
        transform.DOMoveY(distance, time).SetRelative().SetLoops(-1, LoopType.Yoyo).SetDelay(delay).SetEase(Ease.InOutQuad);
    }
}
