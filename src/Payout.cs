/*
 * Enlarges a pressed element to 1.44 scale while sliding it 166 down and 200 along -z, then tweens
 * it back on release to the position and scale saved in Start.
 */
using UnityEngine;

public class Payout : MonoBehaviour
{
    Vector3 startPosition;
    Vector3 startScale;

    // Use this for initialization
    void Start()
    {
        startPosition = transform.localPosition;
        startScale = transform.localScale;
    }

    void OnPress(bool isPressed)
    {
        if (isPressed)
        {
            TweenScale.Begin(gameObject, 0.2f, new Vector3(1.44f, 1.44f));
            TweenPosition.Begin(gameObject, 0.2f, startPosition + new Vector3(0, -166, -200));
        }
        else
        {
            TweenScale.Begin(gameObject, 0.2f, startScale);
            TweenPosition.Begin(gameObject, 0.2f, startPosition);
        }

    }

}
