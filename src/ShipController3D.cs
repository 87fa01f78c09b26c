/*
 * Each frame, tilts and shifts the ship from gyroscope rotation rates, easing toward the target
 * with Slerp and Lerp. Rotation and position follow the same pattern, each with its own
 * thresholds, flags and checker coroutine. When both rates stay under the noise threshold for the
 * check delay, the ship eases back to its start rotation or its start position. Tilt is clamped to
 * ±10° on z and ±20° on x. The position offset is clamped to half the max offset on each side of
 * startPos.
 */
using UnityEngine.SceneManagement;
using System.Collections;
using UnityEngine;

public class ShipController3D : MonoBehaviour
{
    [SerializeField] private float maxAngleZ = 20;
    [SerializeField] private float minAngleZ = 340;
    [SerializeField] private float speedChangeRot = 1;
    [SerializeField] private float speedBackRot = 2;
    [SerializeField] private float timeBackRotCheck = 0.2f;
    [SerializeField] private float filterNoiseRot = 0.5f;

    [SerializeField] private float maxOffsetX = 1;
    [SerializeField] private float maxOffsetZ = 1;
    [SerializeField] private float speedChangePos = 1;
    [SerializeField] private float speedBackPos = 2;
    [SerializeField] private float timeBackPosCheck = 0.2f;
    [SerializeField] private float filterNoisePos = 0.5f;

    /// <summary>
    /// Rates sampled once at Start and added to every later reading.
    /// </summary>
    private float initialOrientationX;
    private float initialOrientationY;
    private bool noisePassedRotX;
    private bool noisePassedRotY;
    private bool needBackRot;
    private Quaternion startRot;
    public Vector3 newEuler;

    private bool noisePassedPosX;
    private bool noisePassedPosY;
    private bool needBackPos;
    /// <summary>
    /// Home point for the position clamp and the ease-back. It comes from the Inspector, not from
    /// the transform.
    /// </summary>
    [SerializeField] private Vector3 startPos;
    private Vector3 newPos;

    private bool backingRot;
    private bool backingPos;

    private void Start()
    {
        // The gyroscope must be enabled before its rates are read below.
        Input.gyro.enabled = true;
        startRot = transform.rotation;
        initialOrientationX = Input.gyro.rotationRateUnbiased.x;
        initialOrientationY = Input.gyro.rotationRateUnbiased.y;
    }

    private void Update()
    {
        newEuler = new Vector3
        (
            transform.eulerAngles.x + initialOrientationX + Input.gyro.rotationRateUnbiased.x,
            transform.eulerAngles.y,
            transform.eulerAngles.z + initialOrientationY + Input.gyro.rotationRateUnbiased.y
        );

        // eulerAngles run from 0 to 360, so values above 180 are negative tilts. For example, z =
        // 300 (-60°) becomes 350 (-10°), and z = 45 becomes 10.
        if (newEuler.z <= 350f && newEuler.z > 180f)
        {
            newEuler.z = 350f;
        }
        else if (newEuler.z >= 10f && newEuler.z < 180f)
        {
            newEuler.z = 10f;
        }

        if (newEuler.x <= 340f && newEuler.x > 180f)
        {
            newEuler.x = 340f;
        }
        else if (newEuler.x >= 20f && newEuler.x < 180f)
        {
            newEuler.x = 20f;
        }

        // The test uses the offset-corrected rotation rate, not the angle, so holding the device
        // still at any tilt counts as calm.
        noisePassedRotX = Mathf.Abs(initialOrientationX + Input.gyro.rotationRateUnbiased.x) >= filterNoiseRot;
        noisePassedRotY = Mathf.Abs(initialOrientationY + Input.gyro.rotationRateUnbiased.y) >= filterNoiseRot;

        // When both rates stay under filterNoiseRot, a checker waits timeBackRotCheck seconds and
        // then lets the ship ease back to startRot. backingRot keeps a second checker from
        // starting meanwhile; the checker is started by name so that its name stops it.
        if (!noisePassedRotX && !noisePassedRotY)
        {
            if (!backingRot)
            {
                StartCoroutine("BackToOriginRotChecker");
            }
        }
        else
        {
            StopCoroutine("BackToOriginRotChecker");
            backingRot = false;
            needBackRot = false;
        }

        if (needBackRot)
        {
            // Each frame covers deltaTime * speedBackRot of the remaining angle. At 60 fps with
            // speed 2, that is about 3.3%.
            transform.rotation = Quaternion.Slerp(transform.rotation, startRot, Time.deltaTime * speedBackRot);
        }
        else
        {
            transform.rotation =
                Quaternion.Slerp(transform.rotation, Quaternion.Euler(newEuler.x, newEuler.y, newEuler.z),
                    speedChangeRot * Time.deltaTime);
        }


        // The y rate drives the x position, and the negated x rate drives the z position.
        newPos = new Vector3
        (
            transform.position.x + initialOrientationY + Input.gyro.rotationRateUnbiased.y,
            transform.position.y,
            transform.position.z + -(initialOrientationX + Input.gyro.rotationRateUnbiased.x)
        );

        // With maxOffsetZ 1, z stays within startPos.z ± 0.5.
        if (newPos.z <= startPos.z - maxOffsetZ / 2)
        {
            newPos.z = startPos.z - maxOffsetZ / 2;
        }
        else if (newPos.z >= startPos.z + maxOffsetZ / 2)
        {
            newPos.z = startPos.z + maxOffsetZ / 2;
        }

        if (newPos.x <= startPos.x - maxOffsetX / 2)
        {
            newPos.x = startPos.x - maxOffsetX / 2;
        }
        else if (newPos.x >= startPos.x + maxOffsetX / 2)
        {
            newPos.x = startPos.x + maxOffsetX / 2;
        }

        noisePassedPosX = Mathf.Abs(initialOrientationX + Input.gyro.rotationRateUnbiased.x) >= filterNoisePos;
        noisePassedPosY = Mathf.Abs(initialOrientationY + Input.gyro.rotationRateUnbiased.y) >= filterNoisePos;

        // Same start and stop scheme as rotation, using backingPos, needBackPos and
        // timeBackPosCheck.
        if (!noisePassedPosX && !noisePassedPosY)
        {
            if (!backingPos)
            {
                StartCoroutine("BackToOriginPosChecker");
            }
        }
        else
        {
            StopCoroutine("BackToOriginPosChecker");
            backingPos = false;
            needBackPos = false;
        }

        if (needBackPos)
        {
            transform.position = Vector3.Lerp(transform.position, startPos, Time.deltaTime * speedBackPos);
        }
        else
        {
            transform.position = Vector3.Lerp(transform.position, newPos, speedChangePos * Time.deltaTime);
        }
    }

    /// <summary>
    /// Clearing backingRot after the wait lets Update start another checker on a later calm frame.
    /// needBackRot stays true until a rate crosses the threshold again.
    /// </summary>
    private IEnumerator BackToOriginRotChecker()
    {
        backingRot = true;
        yield return new WaitForSeconds(timeBackRotCheck);
        needBackRot = true;
        backingRot = false;
    }

    private IEnumerator BackToOriginPosChecker()
    {
        backingPos = true;
        yield return new WaitForSeconds(timeBackPosCheck);
        needBackPos = true;
        backingPos = false;
    }
}
