/*
 * Static timers, advanced by Time.deltaTime on each call, decide when a reward interval has
 * passed. IsNewIntervalElapsed reports a new whole interval (30 s paid, 120 s free) until
 * IntervalElapsed records it as consumed. IsNewPlusBonusElapsed saves 20-second ticks in
 * PlayerPrefs until 300 s paid or 1800 s free have accumulated, so that progress carries across
 * sessions.
 */
using UnityEngine;

public class WinningItemController
{
	private static int ElapsedIntervals;

	private static float FreeInterval = 120f;
	private static float PaidInterval =30f;

	public static float EffectInterval = 12f;

	public static float UserActiveInterval = 12f;

	private static float RealtimeSinceStartup;

	
	private static float FreePlusBonusInterval =1800f;
	private static float PaidPlusBonusInterval =300f;
	
	private static float PlusBonusRecordingInterval =20f;
	private static float PlusBonusTimer;
	
	private static string PlusKey="PlusKey";
	public static float runTimeActivePlayingInterval()
	{
		return RealtimeSinceStartup;
	}
	public static bool IsNewIntervalElapsed()
	{
		RealtimeSinceStartup+=Time.deltaTime;
		// The interval count is the whole number of intervals in the accumulated time; e.g. in
		// free mode, 250 s gives 250/120 = 2, which is reported as new if ElapsedIntervals is 1.
		int Realtime=(int)(RealtimeSinceStartup/(IsPaid.isPaid? PaidInterval:FreeInterval));
		
		
		if(Realtime>ElapsedIntervals)
		{
			return true;
		}
		
		return false;
	}
	
	public static void IntervalElapsed()
	{
		// Call this after a true result; until then IsNewIntervalElapsed keeps returning true.
		ElapsedIntervals=(int)(RealtimeSinceStartup/(IsPaid.isPaid? PaidInterval:FreeInterval));
	}
	
	
	public static bool IsNewPlusBonusElapsed()
	{
		PlusBonusTimer+=Time.deltaTime;
		
		if(PlusBonusTimer>= PlusBonusRecordingInterval)
		{
			PlusBonusTimer =0;
			int number= PlayerPrefs.GetInt(PlusKey,0);
			number++;
			
			// The value of number is the count of saved 20 s ticks; e.g. in paid mode the 15th
			// tick reaches 300 s, returns true and resets the stored count to 0.
			float RealTime=number*PlusBonusRecordingInterval;
			
			if(RealTime >=(IsPaid.isPaid? PaidPlusBonusInterval :FreePlusBonusInterval))
			{
				PlayerPrefs.SetInt(PlusKey,0);
				return true;
			}
			else
			{
				PlayerPrefs.SetInt(PlusKey,number);
				return false;
			}
		}
		
		
		
		int Realtime=(int)(PlusBonusTimer/(IsPaid.isPaid? PaidPlusBonusInterval:FreePlusBonusInterval));
		
		
		if(Realtime>ElapsedIntervals)
		{
			return true;
		}
		
		return false;
	}
	
}
