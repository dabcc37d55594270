using UnityEngine;
using SimpleJSON;

/// <summary>
/// Carries either a match or an error message from a report-and-replay call. Each field stays null
/// when its key is absent.
/// </summary>
public class FenvatraReportAndReplayResult : MonoBehaviour 
{
	public FenvatraMatch match;
	public string errorMessage;
	public string localizedErrorMessage;
	
	public FenvatraReportAndReplayResult()
	{
	}
	
	public FenvatraReportAndReplayResult( string jsonString )
	{
		JSONNode rootNode = JSON.Parse( jsonString );
		if( rootNode != null )
		{
			if( rootNode["match"] != null )
			{
				// The match is read as a string value and parsed again by FenvatraMatch(string),
				// so it must arrive as JSON text stored inside a string.
				string matchJsonString = rootNode["match"];
				match = new FenvatraMatch( matchJsonString );
			}
			if( rootNode["errorMessage"] != null )
			{
				errorMessage = rootNode["errorMessage"];
			}
			if( rootNode["localizedErrorMessage"] != null )
			{
				localizedErrorMessage = rootNode["localizedErrorMessage"];
			}
		}
	}

	public override string ToString()
	{
		string result = string.Empty;

		result = result + "errorMessage: " + errorMessage + "\n";
		result = result + "localizedErrorMessage: " + localizedErrorMessage + "\n";
		result = result + "Match: " + match + "\n";

		return result;
	}
}
