/*
 * Carries the result of a finished match as read from an Android Java object: user key,
 * participant and match ids, score as number and as text, and a game state string. Only the match
 * id, scores and game state have getters; the other values appear only in ToString.
 */
using UnityEngine;
using System.Collections.Generic;

public class FenvatraMatchResult
{
	private long userKey;
	private long participantId;
	private long matchId;
	private long scoreValue;
	private string scoreString;
	private string gameStateString;
	private Dictionary<string,string> scoreJson;

	/// <summary>
	/// Each field comes from a Java getter of the given name; a null object leaves every field at 0
	/// or null.
	/// </summary>
	public FenvatraMatchResult( AndroidJavaObject fenvatraMatchResultJavaObject )
	{
		if( fenvatraMatchResultJavaObject != null )
		{
			userKey = fenvatraMatchResultJavaObject.Call<long>( "getUserKey" );
			participantId = fenvatraMatchResultJavaObject.Call<long>( "getParticipantId" );
			matchId = fenvatraMatchResultJavaObject.Call<long>( "getMatchId" );
			scoreValue = fenvatraMatchResultJavaObject.Call<long>( "getScoreValue" );
			scoreString = fenvatraMatchResultJavaObject.Call<string>( "getScoreString" );
			gameStateString = fenvatraMatchResultJavaObject.Call<string>( "getGameStateString" );
		}
	}

	public override string ToString()
	{
		string result = string.Empty;

		result = "userKey: " + userKey.ToString() +
					"\nparticipantId: " + participantId.ToString() +
					"\nmatchId: " + matchId.ToString() +
					"\nscoreValue: " + scoreValue +
					"\nscoreString: " + scoreString +
					"\ngameStateString: " + gameStateString + "\n";
					
		return result;
	}

	public long getMatchId()
	{
		return matchId;
	}

	public long getScoreValue()
	{
		return scoreValue;
	}

	public string getScoreString()
	{
		return scoreString;
	}

	public string getGameStateString()
	{
		return gameStateString;
	}
}
