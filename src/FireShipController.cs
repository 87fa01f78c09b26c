/*
 * Sets engine fire particle size and star background speed from the lowest tank level, in bands
 * from High down to VeryLow. Extra mode plays an afterburner sound, shows the largest fire and the
 * fastest stars, and sways the registered parts sideways for a set time. It stores the remaining
 * time and sound time in UserData each frame, and Start resumes it from that store. When Extra
 * ends, the power drops back to its band.
 */
using UnityEngine;
using System.Collections;
using System;

public class FireShipController : LocalSingletonBehaviour<FireShipController>
{

	[SerializeField] private ParticleSystem[] fireParticles;

	[SerializeField] private BaseStarBackgroundController baseStarBackgroundController;
	/// <summary>
	/// These are particle start sizes for each power band, from Extra down to VeryLow.
	/// </summary>
	public const float START_SIZE_EXTRA = 200f;
	public const float START_SIZE_HIGH = 165f;
	public const float START_SIZE_MIDDLE = 130f;
	public const float START_SIZE_LOW = 100f;
	public const float START_SIZE_VERY_LOW = 70f;

	/// <summary>
	/// These are star background speeds for each power band.
	/// </summary>
	public const float SPEED_STARS_EXTRA = 5f;
	public const float SPEED_STARS_HIGH = 0.5f;
	public const float SPEED_STARS_MIDDLE = 0.3f;
	public const float SPEED_STARS_LOW = 0.1f;
	public const float SPEED_STARS_VERY_LOW = 0.025f;

	/// <summary>
	/// This is the angular rate and amplitude of the sideways sway in Extra mode, passed to
	/// Bobbing.
	/// </summary>
	public const float X_BOBBING_EXTRA = 10f;
	public const float Y_BOBBING_EXTRA = 45f;

	public const float DURATION_EXTRA_MODE = 20f;
	public const float DAMP_DOWN_POWER = 0.025f;

	public enum FirePower
	{
		Extra,
		High,
		Middle,
		Low,
		VeryLow,
		/// <summary>
		/// Null is the default for "no previous power", so a change to High is instant unless it
		/// comes from Extra.
		/// </summary>
		Null
	}

	[Serializable]
	public class BobbingPart
	{
		public GameObject GO;
		public Vector3 StartPos;
		public bool IsUI;

		/// <summary>
		/// This records the current position as the base for later offsets; a null GO is logged and
		/// skipped.
		/// </summary>
		public void ApplyStartPos()
		{
			if (GO == null)
			{
				Debug.Log("Bobbing gameObject is null");
				return;
			}
			if (IsUI)
			{
				StartPos = GO.GetComponent<RectTransform>().position;
			}
			else
			{
				StartPos = GO.transform.position;
			}
		}

		public void SetOffsetX(float offset)
		{
			if (IsUI)
			{
				GO.GetComponent<RectTransform>().position = new Vector3(StartPos.x + offset, GO.GetComponent<RectTransform>().position.y, GO.GetComponent<RectTransform>().position.z);
			}
			else
			{
				GO.transform.position = new Vector3(StartPos.x + offset, GO.transform.position.y, GO.transform.position.z);
			}
		}
	}

	[SerializeField] private BobbingPart[] bobbingParts;

	private void Start()
	{
		// The band is applied first, then Extra mode resumes if UserData still holds time left in
		// it.
		UpdatePower();
		if (GlobalSingletonBehaviour<UserData>.I.ExtraFireTime > 0f)
		{
			StartCoroutine(FullTankBehaviour(GlobalSingletonBehaviour<UserData>.I.ExtraFireTime));
		}
	}

	public void UpdatePower(FirePower previous = FirePower.Null)
	{
		var minTank = GlobalSingletonBehaviour<UserData>.I.MinimumTankValue;

		// Bands: 75 to 100 is High, 50 up to 75 is Middle, 15 up to 50 is Low, and anything else
		// is VeryLow, including values above 100 or below 0. For example, 60 gives Middle.
		if (minTank <= 100f && minTank >= 75f)
		{
			SetPower(FirePower.High, previous);
		}
		else if (minTank < 75f && minTank >= 50f)
		{
			SetPower(FirePower.Middle, previous);
		}
		else if (minTank < 50f && minTank >= 15f)
		{
			SetPower(FirePower.Low, previous);
		}
		else
		{
			SetPower(FirePower.VeryLow, previous);
		}
	}

	public IEnumerator FullTankBehaviour(float time = DURATION_EXTRA_MODE)
	{
		if (!GlobalSingletonBehaviour<AudioManager>.I.IsPlaying("afterburner"))
		{
			// The last argument is ExtreSoundTime as accumulated by this loop, so a resumed run
			// passes the time that has already played.
			GlobalSingletonBehaviour<AudioManager>.I.PlayAudio("afterburner", AudioManager.TypeAudioSource.Sfx, false, false, 0f, GlobalSingletonBehaviour<UserData>.I.ExtreSoundTime);
		}
			
		SetPower(FirePower.Extra);
		var timeDown = time;
		float offsetX = 0f;

		var countBobbingParts = bobbingParts.Length;
		while (timeDown > 0f)
		{
			// The offset is 45 * sin(10 * timeDown). It stays within ±45 and repeats about every
			// 0.63 seconds. For example, timeDown 20 gives 45 * sin(200).
			offsetX = Bobbing(X_BOBBING_EXTRA, Y_BOBBING_EXTRA, timeDown);
			for (int i = 0; i < countBobbingParts; i++)
			{
				bobbingParts[i].SetOffsetX(offsetX);
			}
			timeDown -= Time.deltaTime;

			GlobalSingletonBehaviour<UserData>.I.ExtreSoundTime += Time.deltaTime;
			// Remaining time is stored every frame, so a restart resumes Extra mode through Start.
			GlobalSingletonBehaviour<UserData>.I.ExtraFireTime = timeDown;

			yield return null;
		}

		GlobalSingletonBehaviour<UserData>.I.ExtreSoundTime = 0f;
		// The lowest tank picks the band; passing Extra as the previous power makes a drop to High
		// gradual instead of a jump.
		UpdatePower(FirePower.Extra);
		GlobalSingletonBehaviour<AudioManager>.I.StopAudio("afterburner", 1.5f);
	}

	private void SetPower(FirePower power, FirePower previous = FirePower.Null)
	{
		switch (power)
		{
			case FirePower.Extra:
				SetSizeParticles(START_SIZE_EXTRA);
				baseStarBackgroundController.SetSpeed(SPEED_STARS_EXTRA);
				break;
			case FirePower.High:
				// Only a change from Extra to High is eased; every other change is instant.
				if (previous == FirePower.Extra)
				{
					StartCoroutine(DampHighFirePower());
				}
				else
				{
					SetSizeParticles(START_SIZE_HIGH);
					baseStarBackgroundController.SetSpeed(SPEED_STARS_HIGH);
				}
				break;
			case FirePower.Middle:
				SetSizeParticles(START_SIZE_MIDDLE);
				baseStarBackgroundController.SetSpeed(SPEED_STARS_MIDDLE);
				break;
			case FirePower.Low:
				SetSizeParticles(START_SIZE_LOW);
				baseStarBackgroundController.SetSpeed(SPEED_STARS_LOW);
				break;
			case FirePower.VeryLow:
				SetSizeParticles(START_SIZE_VERY_LOW);
				baseStarBackgroundController.SetSpeed(SPEED_STARS_VERY_LOW);
				break;
		}
	}

	/// <summary>
	/// Eases from extra to high over 30 steps of 0.025 seconds, about 0.75 seconds; the last step
	/// sets the High values.
	/// </summary>
	private IEnumerator DampHighFirePower()
	{
		var count = 30;
		for (int i = 0; i <= count; i++)
		{
			SetSizeParticles(Mathf.Lerp(START_SIZE_EXTRA, START_SIZE_HIGH, (float)i / count));
			baseStarBackgroundController.SetSpeed(Mathf.Lerp(SPEED_STARS_EXTRA, SPEED_STARS_HIGH, (float)i / count));
			yield return new WaitForSeconds(DAMP_DOWN_POWER);
		}
	}

	private void SetSizeParticles(float value)
	{
		var count = fireParticles.Length;

		for (int i = 0; i < count; i++)
		{
			// The same start size goes to every fire particle system.
			fireParticles[i].startSize = value;
		}
	}


	/// <summary>
	/// Returns y * sin(x * time), which always lies between -y and y.
	/// </summary>
	public float Bobbing(float x, float y, float time)
	{
		return y * Mathf.Sin(x * time);
	}


}
