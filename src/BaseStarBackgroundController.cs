/*
 * Abstract base for scrolling star backgrounds: subclasses set baseSpeed, and Speed multiplies it
 * by factorSpeed.
 */
using UnityEngine;

public abstract class BaseStarBackgroundController : MonoBehaviour
{
    public abstract void SetSpeed(float value);

    [SerializeField] protected float baseSpeed = 1f;
    [SerializeField] protected float factorSpeed = 1f;

    public float Speed
    {
        get { return baseSpeed * factorSpeed; }
    }
}
