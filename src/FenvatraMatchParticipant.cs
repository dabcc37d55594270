/*
 * Holds one match participant read from JSON, and both constructors read the same key names. The
 * string constructor parses text and stores the profile picture unchanged. The JSONNode
 * constructor takes an already parsed node and passes the profile picture through
 * base64UrlDecodeString before storing it. Ids go through TryParse and end up 0 when parsing
 * fails.
 */
using UnityEngine;
using System;
using SimpleJSON;

public class FenvatraMatchParticipant 
{
	private long id;
	private long userKey;
	private string name;
	private string nameFirstPart;
	private string profilePicture;
	private string stake;
	private string currencyString;

	/// <summary>
	/// These key names are shared by both constructors, so changing one changes what both of them
	/// read.
	/// </summary>
	private static string JSON_PARTICIPANT_ID = "participantId";
	private static string JSON_PARTICIPANT_USER_KEY = "participantUserKey";
	private static string JSON_PARTICIPANT_NAME = "participantName";
	private static string JSON_PARTICIPANT_NAME_FIRST_PART = "participantNameFirstPart";
	private static string JSON_PARTICIPANT_PROFILE_PICTURE = "participantProfilePicture";
	private static string JSON_PARTICIPANT_STAKE = "participantStake";
	private static string JSON_PARTICIPANT_CURRENCY_STRING = "participantCurrencyString";

	public FenvatraMatchParticipant()
	{
	}

	/// <summary>
	/// FenvatraMatch's Java path calls this with one array element re-serialized as text. A null
	/// parse result leaves every field at its default.
	/// </summary>
	public FenvatraMatchParticipant( string jsonString )
	{
		JSONNode rootJSONNode = JSON.Parse( jsonString );
		if( rootJSONNode != null )
		{
			long.TryParse( rootJSONNode[JSON_PARTICIPANT_ID].Value, out id );
			long.TryParse( rootJSONNode[JSON_PARTICIPANT_USER_KEY].Value, out userKey );
			name = rootJSONNode[JSON_PARTICIPANT_NAME];
			nameFirstPart = rootJSONNode[JSON_PARTICIPANT_NAME_FIRST_PART];
			profilePicture = rootJSONNode[JSON_PARTICIPANT_PROFILE_PICTURE];
			stake = rootJSONNode[JSON_PARTICIPANT_STAKE];
			currencyString = rootJSONNode[JSON_PARTICIPANT_CURRENCY_STRING];
		}
	}

	/// <summary>
	/// FenvatraMatch's JSON path calls this. A null node leaves every field at its default.
	/// </summary>
	public FenvatraMatchParticipant( JSONNode node )
	{
		if( node != null )
		{
			long.TryParse( node[JSON_PARTICIPANT_ID].Value, out id );
			long.TryParse( node[JSON_PARTICIPANT_USER_KEY].Value, out userKey );
			name = node[JSON_PARTICIPANT_NAME];
			nameFirstPart = node[JSON_PARTICIPANT_NAME_FIRST_PART];

			profilePicture = base64UrlDecodeString( node[JSON_PARTICIPANT_PROFILE_PICTURE] );
			stake = node[JSON_PARTICIPANT_STAKE];
			currencyString = node[JSON_PARTICIPANT_CURRENCY_STRING];
		}
	}

	/// <summary>
	/// Maps the URL-safe alphabet back to standard Base64, turning '-' into '+', '_' into '/' and
	/// ',' into '=' padding, so "a-_," becomes "a+/=". The decoded bytes are then read as UTF-8
	/// text. Null input returns null. Convert.FromBase64String throws FormatException when the
	/// mapped text isn't valid Base64, and nothing here catches it.
	/// </summary>
	private static string base64UrlDecodeString( string base64UrlEncodedString )
	{
		if( base64UrlEncodedString != null )
		{
			base64UrlEncodedString = base64UrlEncodedString.Replace('-','+');
			base64UrlEncodedString = base64UrlEncodedString.Replace('_','/');
			base64UrlEncodedString = base64UrlEncodedString.Replace(',','=');
			byte[] decodedData = Convert.FromBase64String( base64UrlEncodedString );
			return System.Text.Encoding.UTF8.GetString( decodedData );
		}
		return null;
	}



	/// <summary>
	/// Prints every field, one per line, and ends with a newline, so FenvatraMatch.ToString can
	/// append participants one after another.
	/// </summary>
	public override string ToString()
	{
		string result = "id: " + id + 
						"\nuserKey: " + userKey +
						"\nname: " + name + 
						"\nnameFirstPart: " + nameFirstPart + 
						"\nprofilePicture: " + profilePicture + 
						"\nstake: " + stake + 
						"\ncurrencyString: " + currencyString + "\n";
		
		return result;
	}

	public long getId()
	{
		return id;
	}

	public long getUserKey()
	{
		return userKey;
	}

	public string getName()
	{
		return name;
	}

	public string getNameFirstPart()
	{
		return nameFirstPart;
	}

	public string getProfilePicture()
	{
		return profilePicture;
	}

	public string getStake()
	{
		return stake;
	}

	public string getCurrencyString()
	{
		return currencyString;
	}

	private void setId( long id )
	{
		this.id = id;
	}

	private void setUserKey( long userKey )
	{
		this.userKey = userKey;
	}

	private void setName( string name )
	{
		this.name = name;
	}

	private void setNameFirstPart( string nameFirstPart )
	{
		this.nameFirstPart = nameFirstPart;
	}

	private void setProfilePicture( string profilePicture )
	{
		this.profilePicture = profilePicture;
	}

	private void setStake( string stake )
	{
		this.stake = stake;
	}

	private void setCurrencyString( string currencyString )
	{
		this.currencyString = currencyString;
	}
}
