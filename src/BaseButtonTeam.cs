/*
 * Declares the two members, Init and Click, that every team button subclass must implement.
 */
using UnityEngine;

public abstract class BaseButtonTeam : MonoBehaviour
{
    public abstract void Init();
    public abstract void Click();
}
