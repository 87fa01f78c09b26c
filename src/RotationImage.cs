/*
 * Spins the object's world rotation at fixed per-axis speeds.
 */
using UnityEngine;

public class RotationImage : MonoBehaviour 
{
	[SerializeField]
	private float xSpeed;
	[SerializeField]
	private float ySpeed;
	[SerializeField]
	private float zSpeed;

	[SerializeField] 
	private void Update () 
	{
		// Speeds are in degrees per second; scaling by deltaTime keeps the rate independent of
		// frame rate.
		transform.eulerAngles = new Vector3 (transform.eulerAngles.x + xSpeed * Time.deltaTime, transform.eulerAngles.y + ySpeed * Time.deltaTime, transform.eulerAngles.z + zSpeed * Time.deltaTime);
	}
}
