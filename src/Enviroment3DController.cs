/*
 * Sets the star scroll speed and the fire particle lifetime from the ship's fuel state when the
 * scene starts. Extra fire time in UserData takes priority and selects the top tier. A coroutine
 * then counts that time down frame by frame, bobbing the listed parts sideways and writing the
 * remaining time back to UserData. When the countdown ends, the tier is chosen again, this time
 * from the minimum tank value alone. Otherwise the fuel bands decide: 75 to 100 gives high, 50 up
 * to 75 gives middle, and anything else gives low.
 */
using System.Collections;
using UnityEngine;

public class Enviroment3DController : MonoBehaviour
{
    [SerializeField] private BaseStarBackgroundController baseStarBackgroundController;
    [SerializeField] private ParticleSystem[] fireParticles;

    public const float START_LIFETIME_EXTRA = 0.2f;
    public const float START_LIFETIME_HIGH = 0.16f;
    public const float START_LIFETIME_MIDDLE = 0.12f;
    public const float START_LIFETIME_LOW = 0.08f;

    public const float X_BOBBING_EXTRA = 10;
    public const float Y_BOBBING_EXTRA = 0.6f;

    [SerializeField] private FireShipController.BobbingPart[] bobbingParts;

    private void Start()
    {
        CheckFuel();
    }

    private void CheckFuel()
    {
        HandlerFuel(GlobalSingletonBehaviour<UserData>.I.MinimumTankValue);
    }

    private void HandlerFuel(float fuel)
    {
        // A value of exactly 1 or less skips this branch and falls through to the fuel bands.
        if (GlobalSingletonBehaviour<UserData>.I.ExtraFireTime > 1f)
        {
            baseStarBackgroundController.SetSpeed(FireShipController.SPEED_STARS_EXTRA);
            SetLifetimeParticles(START_LIFETIME_EXTRA);
            StartCoroutine(FullTankBehaviour(GlobalSingletonBehaviour<UserData>.I.ExtraFireTime));
        }
        else if (fuel <= 100 && fuel >= 75)
        {
            baseStarBackgroundController.SetSpeed(FireShipController.SPEED_STARS_HIGH);
            SetLifetimeParticles(START_LIFETIME_HIGH);
        }
        else if (fuel < 75 && fuel >= 50)
        {
            baseStarBackgroundController.SetSpeed(FireShipController.SPEED_STARS_MIDDLE);
            SetLifetimeParticles(START_LIFETIME_MIDDLE);
        }
        else
        {
            // Any fuel below 50 ends up here.
            baseStarBackgroundController.SetSpeed(FireShipController.SPEED_STARS_LOW);
            SetLifetimeParticles(START_LIFETIME_LOW);
        }
    }

    public IEnumerator FullTankBehaviour(float time)
    {
        // Stops the afterburner sound at once (delay 0) before the extra-fire countdown begins.
        if (GlobalSingletonBehaviour<AudioManager>.I.IsPlaying("afterburner"))
        {
            GlobalSingletonBehaviour<AudioManager>.I.StopAudio("afterburner", 0);
        }

        float timeDown = time;
        float offsetX = 0;
        var countBobbingParts = bobbingParts.Length;
        while (timeDown > 0f)
        {
            // The offset swings between -0.6 and 0.6. For example, at timeDown 0.5 it is 0.6 *
            // sin(5) ≈ -0.575.
            offsetX = Bobbing(X_BOBBING_EXTRA, Y_BOBBING_EXTRA, timeDown);
            for (int index = 0; index < countBobbingParts; index++)
            {
                bobbingParts[index].SetOffsetX(offsetX);
            }

            timeDown -= Time.deltaTime;
            GlobalSingletonBehaviour<UserData>.I.ExtreSoundTime += Time.deltaTime;
            // Writing the remaining time back each frame keeps UserData current, so a new scene
            // load resumes the countdown from here.
            GlobalSingletonBehaviour<UserData>.I.ExtraFireTime = timeDown;
            yield return null;
        }

        GlobalSingletonBehaviour<UserData>.I.ExtreSoundTime = 0f;
        // ExtraFireTime is now zero or below, so this call picks a fuel band rather than
        // restarting the countdown.
        HandlerFuel(GlobalSingletonBehaviour<UserData>.I.MinimumTankValue);
    }

    private void SetLifetimeParticles(float value)
    {
        int countParticles = fireParticles.Length;
        for (int index = 0; index < countParticles; index++)
        {
            fireParticles[index].startLifetime = value;
        }
    }

    /// <summary>
    /// Returns a sine wave with amplitude y and angular frequency x, evaluated at time.
    /// </summary>
    public float Bobbing(float x, float y, float time)
    {
        return y * Mathf.Sin(x * time);
    }
}
