/*
 * Stores a time as whole hundredths of a second. The float constructor truncates, so 12.349
 * becomes 1234 and 12.34, and AsString prints two decimals.
 */
using UnityEngine;

public struct CyTimeScore
{
	public CyTimeScore(float time)
	{
		_timeAsInt	= (int)(time * 100.0f);
		_time 		= _timeAsInt / 100.0f;
	}

	public CyTimeScore(int time)
	{
		_timeAsInt	= time;
		_time		= _timeAsInt / 100.0f;
	}


	private float _time;
	private int _timeAsInt;
	
	public float AsFloat
	{
		get { return _time; }
	}
	
	public int AsInt
	{
		get { return _timeAsInt; }
	}
	
	public string AsString
	{
		get { return _time.ToString("N2"); }
	}
	
	public bool DidClearLevel
	{
		get
		{
			return AsInt >= CyLevelConstants.CLEAR_TIME_IN_CENTI_SECONDS;
		}
	}
}
