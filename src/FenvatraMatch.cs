/*
 * Builds a snapshot of one match, either from an Android Java object through JNI getter calls or
 * from a JSON string, and exposes it through getters. Participants are parsed into
 * FenvatraMatchParticipant objects and replay data into FenvatraReplaySettings, while game and
 * replay settings are also flattened into string dictionaries. Which fields get filled depends on
 * the constructor: the Java path reads scores and start level, and the JSON path reads profile
 * picture and replay settings. Fields a constructor doesn't reach keep their default of 0, false
 * or null, and every setter is private, so the state is fixed after construction.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using SimpleJSON;

public class FenvatraMatch 
{
	private long gameId;
	private long matchId;
	private long seed0;
	private long seed1;
	private long seed2;
	private long participantId;
	private string participantName;
	private string participantProfilePicture;
	private long scoreValue;
	private string scoreString;
	private string startLevel;
	private long startDate;
	/// <summary>
	/// Null until a participant list is read; the JSON path leaves it null when the participants
	/// key is absent, and ToString checks for that.
	/// </summary>
	private FenvatraMatchParticipant[] participants;
	private string stake;
	private string currencyString;
	private string totalPot;
	// holds a custom String if any custom stake value was submitted
	private string customStake;
	private bool isPublic;
	private long maxParticipants;
	// dictionary holds all game specific settings passed by the back end
	private Dictionary<string,string> gameSettingsDictionary;
	/// <summary>
	/// Filled only by the JSON constructor, and only when replaySettings passes the length check
	/// there; otherwise null.
	/// </summary>
	private Dictionary<string,string> replaySettingsDictionary;
	
	/// <summary>
	/// Null unless the JSON constructor found replay settings, and in that case getReplayable
	/// returns false.
	/// </summary>
	private FenvatraReplaySettings replaySettings;

	public FenvatraMatch()
	{
	}

	/// <summary>
	/// Copies each value through a Java getter of the given name. With a null object nothing is
	/// read and every field keeps its default. This path never sets participantProfilePicture,
	/// replaySettings or replaySettingsDictionary.
	/// </summary>
	public FenvatraMatch( AndroidJavaObject fenvatraMatchJavaObject )
	{
		if( fenvatraMatchJavaObject != null )
		{
			gameId = fenvatraMatchJavaObject.Call<long>( "getGameId" );
			matchId = fenvatraMatchJavaObject.Call<long>( "getMatchId" );
			seed0 = fenvatraMatchJavaObject.Call<long>( "getSeed0" );
			seed1 = fenvatraMatchJavaObject.Call<long>( "getSeed1" );
			seed2 = fenvatraMatchJavaObject.Call<long>( "getSeed2" );
			participantId = fenvatraMatchJavaObject.Call<long>( "getParticipantId" );
			participantName = fenvatraMatchJavaObject.Call<string>( "getParticipantName" );
			scoreValue = fenvatraMatchJavaObject.Call<long>( "getScoreValue" );
			scoreString = fenvatraMatchJavaObject.Call<string>( "getScoreString" );
			startLevel = fenvatraMatchJavaObject.Call<string>( "getStartLevel" );
			startDate = fenvatraMatchJavaObject.Call<long>( "getStartDate" );
			stake = fenvatraMatchJavaObject.Call<string>( "getStake" );
			currencyString = fenvatraMatchJavaObject.Call<string>( "getCurrencyString" );
			totalPot = fenvatraMatchJavaObject.Call<string>( "getTotalPot" );
			customStake = fenvatraMatchJavaObject.Call<string>( "getCustomStake" );
			isPublic = fenvatraMatchJavaObject.Call<bool>( "getIsPublic" );
			maxParticipants = fenvatraMatchJavaObject.Call<long>( "getMaxParticipants" );

			// Participants arrive as one JSON array inside a string; a null or empty string leaves
			// participants null.
			string participantsJSONString = fenvatraMatchJavaObject.Call<string>( "getParticipantsJSONString" );
			if( participantsJSONString != null && participantsJSONString.Length > 0 )
			{
				JSONNode result = JSON.Parse( participantsJSONString );
				if( result != null )
				{
					JSONArray participantsJSONArray = result.AsArray;

					// The array is sized from the parsed element count and filled in order through
					// index i, so every slot gets one participant.
					participants = new FenvatraMatchParticipant[participantsJSONArray.Count];

					int i = 0;
					
					foreach( object participantJSONObject in participantsJSONArray )
					{
						// Each element is turned back into JSON text and parsed by the string
						// constructor, which stores the profile picture unchanged, whereas the
						// JSONNode constructor used by the JSON path Base64url-decodes it.
						participants[i] = new FenvatraMatchParticipant( participantJSONObject.ToString() );
						i ++;
					}
				}
			}
			
			string gameSettingsJSONString = fenvatraMatchJavaObject.Call<string>( "getGameSettingsJSONString" );
			// If the Java getter returns null, gameSettingsDictionary stays null; if the parse
			// yields null, it becomes an empty dictionary, so callers must handle both null and
			// empty.
			if( gameSettingsJSONString != null )
			{
				JSONClass gameSettingsJSON = (JSONClass)JSON.Parse( gameSettingsJSONString );
				if( gameSettingsJSON != null )
				{
					gameSettingsDictionary = gameSettingsJSON.ToDictionary();
				}
				else
				{
					gameSettingsDictionary = new Dictionary<string,string>();
				}
			}
		}
			
	}
	
	/// <summary>
	/// Reads top-level keys of a JSON object. Numeric and boolean fields go through TryParse, so
	/// "42" gives 42, while text that fails to parse gives 0 or false. scoreValue, scoreString and
	/// startLevel are not read here and keep their defaults.
	/// </summary>
	public FenvatraMatch( string jsonString )
	{
		JSONNode rootNode = JSON.Parse( jsonString );
		
		if( rootNode != null )
		{
			long.TryParse( rootNode["gameId"].Value, out gameId );
			stake = rootNode["stake"];
			currencyString = rootNode["currencyString"];
			totalPot = rootNode["totalPot"];
			customStake = rootNode["customStake"];
			
			long.TryParse( rootNode["matchId"].Value, out matchId );
			long.TryParse( rootNode["participantId"].Value, out participantId );
			
			long.TryParse( rootNode["seed0"].Value, out seed0 );
			long.TryParse( rootNode["seed1"].Value, out seed1 );
			long.TryParse( rootNode["seed2"].Value, out seed2 );
			
			 long.TryParse( rootNode["startDate"].Value, out startDate );
			 
			participantName = rootNode["participantName"];
			participantProfilePicture = rootNode["participantProfilePicture"];
			bool.TryParse( rootNode["isPublic"].Value, out isPublic );
			long.TryParse( rootNode["maxParticipants"].Value, out maxParticipants );

			List<FenvatraMatchParticipant> participantsList = new List<FenvatraMatchParticipant>();
			
			// participants is assigned only inside this block, so a match without the key keeps a
			// null array rather than an empty one.
			if( rootNode["participants"] != null )
			{				
				// The value is cast to JSONArray, and each element goes to the JSONNode
				// constructor, which decodes the profile picture.
				foreach( JSONNode participantJSON in (JSONArray)(rootNode["participants"]) )
				{
					FenvatraMatchParticipant newParticipant = new FenvatraMatchParticipant( participantJSON );
					if( newParticipant != null )
					{
						participantsList.Add( newParticipant );
					}
				}
				participants = participantsList.ToArray();
			}
			
			// Follows the same null-versus-empty rule as the Java path: when the key is present
			// but AsObject yields null, an empty dictionary is stored.
			if( rootNode["gameSettings"] != null )
			{
				JSONClass gameSettingsJSON = rootNode["gameSettings"].AsObject;
				if( gameSettingsJSON != null )
				{
					gameSettingsDictionary = gameSettingsJSON.ToDictionary();
				}
				else
				{
					gameSettingsDictionary = new Dictionary<string,string>();
				}
			}
			
			// Serialized text of three characters or fewer, which covers an empty object such as
			// {}, counts as no replay settings, so replaySettings stays null and getReplayable
			// returns false.
			if( rootNode["replaySettings"] != null && rootNode["replaySettings"].ToString().Length > 3 )
			{
				JSONClass replaySettingsJSON = rootNode["replaySettings"].AsObject;

				// The same node feeds both the typed FenvatraReplaySettings and
				// replaySettingsDictionary, so both views hold the same values.
				replaySettings = new FenvatraReplaySettings( rootNode["replaySettings"] );
				replaySettingsDictionary = replaySettingsJSON.ToDictionary();
			}
		}
	}

	/// <summary>
	/// Builds a multi-line debug dump with one field per line. It then adds each participant's own
	/// ToString under a Participant[i] header, then each game setting as [key]: value; for example,
	/// key level with value 3 gives [level]: 3. Replay settings are not included.
	/// </summary>
	public override string ToString()
	{
		string result = string.Empty;
		result = "MatchId: " + matchId + 
					"\nGameId: " + gameId +
					"\nScoreValue: " + scoreValue +
					"\nScoreString: " + scoreString +
					"\nParticipantId: " + participantId +
					"\nParticipantName: " + participantName +
					"\nParticipantProfilePicture: " + participantProfilePicture +
					"\nStartLevel: " + startLevel +
					"\nStartDate: " + startDate +
					"\nSeed0: " + seed0 + 
					"\nSeed1: " + seed1 + 
					"\nSeed2: " + seed2 + 
					"\nStake: " + stake +
					"\nCurrencyString: " + currencyString + 
					"\nTotalPot: " + totalPot + 
					"\nCustomStake: " + customStake + 
					"\nIsPublic: " + isPublic + 
					"\nMaxParticipants: " + maxParticipants + "\n";

		if( participants != null )
		{
			for( int i=0; i < participants.Length; i++ )
			{
				result = result + "Participant[" + i + "]:\n" + participants[i].ToString();
			}
		}

		if( gameSettingsDictionary != null )
		{
			result = result + "GameSettings: \n";
			foreach( string keyString in gameSettingsDictionary.Keys )
			{
				result = result + "[" + keyString + "]: " + gameSettingsDictionary[keyString] + "\n";
			}	
		}
		
		return result;
	}

	public bool getIsPublic()
	{
		return isPublic;
	}

	public string getCurrencyString()
	{
		return currencyString;
	}

	public string getCustomStake()
	{
		return customStake;
	}

	public string getStake()
	{
		return stake;
	}

	public string getStartLevel()
	{
		return startLevel;
	}

	public long getGameId()
	{
		return gameId;
	}

	public string getTotalPot()
	{
		return totalPot;
	}

	/// <summary>
	/// getGameSettings and getGameSettingsDictionary both return the stored dictionary reference,
	/// not a copy, so changes a caller makes show up in this match; the value may also be null.
	/// </summary>
	public Dictionary<string,string> getGameSettings()
	{
		return gameSettingsDictionary;
	}

	public Dictionary<string,string> getGameSettingsDictionary()
	{
		return gameSettingsDictionary;
	}

	/// <summary>
	/// May be null; see the replaySettings length check in the JSON constructor.
	/// </summary>
	public Dictionary<string,string> getReplaySettingsDictionary()
	{
		return replaySettingsDictionary;
	}

	public long getMatchId()
	{
		return matchId;
	}

	public long getMaxParticipants()
	{
		return maxParticipants;
	}

	public string getParticipantName()
	{
		return participantName;
	}

	public long getParticipantId()
	{
		return participantId;
	}

	public string getParticipantProfilePicture()
	{
		return participantProfilePicture;
	}

	/// <summary>
	/// Returns the internal array itself, which is null when no participant list was read.
	/// </summary>
	public FenvatraMatchParticipant[] getParticipants()
	{
		return participants;
	}

	public long getSeed0()
	{
		return seed0;
	}

	public long getSeed1()
	{
		return seed1;
	}

	public long getSeed2()
	{
		return seed2;
	}

	public long getStartDate()
	{
		return startDate;
	}

	public long getScoreValue()
	{
		return scoreValue;
	}

	public string getScoreString()
	{
		return scoreString;
	}

	public FenvatraReplaySettings getReplaySettings()
	{
		return replaySettings;
	}

	/// <summary>
	/// Defers to the replay settings when present and returns false otherwise. For example,
	/// numReplaysAfforded of 2 makes the match replayable, while 0 or missing replay settings does
	/// not.
	/// </summary>
	public bool getReplayable()
	{
		if( replaySettings != null )
		{
			return replaySettings.getReplayable();
		}
		return false;
	}

	private void setCurrencyString( string currencyString )
	{
		this.currencyString = currencyString;
	}

	private void setCustomStake( string customStake )
	{
		this.customStake = customStake;
	}

	private void setGameId( long gameId )
	{
		this.gameId = gameId;
	}

	private void setIsPublic( bool isPublic )
	{
		this.isPublic = isPublic;
	}

	private void setMatchId( long matchId )
	{
		this.matchId = matchId;
	}

	private void setMaxParticipants( long maxParticipants )
	{
		this.maxParticipants = maxParticipants;
	}

	private void setParticipantId( long participantId )
	{
		this.participantId = participantId;
	}

	private void setParticipantName( string participantName )
	{
		this.participantName = participantName;
	}

	private void setScoreValue( long scoreValue )
	{
		this.scoreValue = scoreValue;
	}

	private void setScoreString( string scoreString )
	{
		this.scoreString = scoreString;
	}

	private void setSeed0( long seed0 )
	{
		this.seed0 = seed0;
	}

	private void setSeed1( long seed1 )
	{
		this.seed1 = seed1;
	}

	private void setSeed2( long seed2 )
	{
		this.seed2 = seed2;
	}

	private void setStake( string stake )
	{
		this.stake = stake;
	}

	private void setStartDate( long startDate )
	{
		this.startDate = startDate;
	}
	
	private void setStartLevel( string startLevel )
	{
		this.startLevel = startLevel;
	}

	private void setTotalPot( string totalPot )
	{
		this.totalPot = totalPot;
	}

	private void setReplaySettings( FenvatraReplaySettings replaySettings )
	{
		this.replaySettings = replaySettings;
	}


}
