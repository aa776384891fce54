/*
 * Every interval seconds, shifts the object's x position and x scale by random offsets within the
 * given ranges, measured from the values saved at Awake, so the offsets never build up.
 */
using UnityEngine;

public class StripeFlickerer : MonoBehaviour
{
    public float interval = .1f;

    public float positionRange = 1f;
    public float scaleRange = 1f;

    private float countdown;
    private Vector3 originalPosition, originalScale;

    void Awake()
    {
        countdown = interval;
        originalPosition = transform.position;
        originalScale = transform.localScale;
    }

    // Update is called once per frame
    void Update()
    {
        countdown -= Time.deltaTime;

        if (countdown <= 0)
        {
            transform.position = originalPosition + Vector3.right * Random.Range(-positionRange, positionRange);
            transform.localScale = originalScale + Vector3.right * Random.Range(-scaleRange, scaleRange);

            // Resets to the full interval instead of adding to it, so time left over past zero is
            // dropped.
            countdown = interval;
        }
    }
}
