/*
 * Charges fuel and O2 for real time elapsed and pings the crew once per calendar day, using tick
 * stamps kept in UserData. It runs on start, on level load and when the app regains focus. On
 * focus loss it stops its coroutines. In the ship scene, both branches do nothing until all humans
 * are filled.
 */
using System;
using System.Collections;
using UnityEngine;

public class DateTimeController : LocalSingletonBehaviour<DateTimeController> {
	private int NORMAL_FUEL_CONSUMPTION = 5;

	private void Start()
	{
		OnApplicationFocus(true);
	}
	private void OnLevelWasLoaded(int level)
	 {
		OnApplicationFocus(true);
	}

	private void OnApplicationFocus(bool hasFocus)
	{
		if (hasFocus)
		{
			if (GlobalSingletonBehaviour<TransitionManager>.I.GetTypeOfCurrentScene() == TypeScene.Ship)
			{
				if (!LocalSingletonBehaviour<Overseer>.I.AllHumansFilled())
				{
					return;
				}
			}

			// When no refresh mark is stored, the saved ticks are loaded. Any stamp that is still
			// zero is then set to now, so a first run charges no fuel and pings nobody.
			if (GlobalSingletonBehaviour<UserData>.I.TicksRefresh.Equals(0))
			{
				GlobalSingletonBehaviour<UserData>.I.LoadTicks();
			}

			if (GlobalSingletonBehaviour<UserData>.I.Ticks.Equals(0))
			{
				GlobalSingletonBehaviour<UserData>.I.Ticks = DateTime.Now.Ticks;
			}

			if (GlobalSingletonBehaviour<UserData>.I.TicksRefresh.Equals(0))
			{
				GlobalSingletonBehaviour<UserData>.I.TicksRefresh = DateTime.Now.Ticks;
			}

			var minutesNow = TimeSpan.FromTicks(DateTime.Now.Ticks).TotalMinutes;
			var minutesUserDefaults = TimeSpan.FromTicks(GlobalSingletonBehaviour<UserData>.I.Ticks).TotalMinutes;
			// For example, 150 minutes passed gives 150 / 60 = 2 whole hours and 16 used. Fuel and
			// O2 each drop by 16. At 59 minutes nothing is charged and the stamp is kept, so
			// partial hours carry over to the next check.
			var minutsPassed = Convert.ToInt32(minutesNow - minutesUserDefaults);
			// Compares calendar-day counts (whole days, turning at midnight); any day change pings
			// the crew and moves the refresh mark.
			if (Math.Floor(TimeSpan.FromTicks(DateTime.Now.Ticks).TotalDays) != Math.Floor(TimeSpan.FromTicks(GlobalSingletonBehaviour<UserData>.I.TicksRefresh).TotalDays))
			{
				StartCoroutine(PingWorker());
				GlobalSingletonBehaviour<UserData>.I.TicksRefresh = DateTime.Now.Ticks;
			}
			
			var usedFuel = GetUsedFuel(minutsPassed / 60);
			if (usedFuel > 0) {
				// The stamp moves only when something was charged, which keeps leftover minutes
				// counted.
				GlobalSingletonBehaviour<UserData>.I.Ticks = DateTime.Now.Ticks;
				LocalSingletonBehaviour<ShipTanksController>.I.RemoveFuelPrecent((int)usedFuel);
				LocalSingletonBehaviour<ShipTanksController>.I.RemoveO2Precent((int)usedFuel);
			}
		}
		else
		{
			if (GlobalSingletonBehaviour<TransitionManager>.I.GetTypeOfCurrentScene() == TypeScene.Ship)
			{
				if (!LocalSingletonBehaviour<Overseer>.I.AllHumansFilled())
				{
					return;
				}
			}
			// This also halts a PingWorker that is part way through.
			StopAllCoroutines();
		}
	}

	private IEnumerator PingWorker()
	{
		// Humans are pinged first; the law ping starts only after that ping finishes.
		yield return LocalSingletonBehaviour<Overseer>.I.PingHumans(8);
		yield return LocalSingletonBehaviour<Overseer>.I.PingLaw(2);
	}

	private int GetUsedFuel(int hoursPassed)
	{
		return hoursPassed * 8;
	}
}
