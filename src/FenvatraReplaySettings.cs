/*
 * Parses a match's replay settings from a JSON string or an already parsed node, and both
 * constructors read the same keys. Selected keys are copied into typed fields, and the whole
 * object is also kept as a string dictionary, so keys without a field stay reachable through
 * getReplaySettings.
 */
using UnityEngine;
using SimpleJSON;
using System.Collections.Generic;

public class FenvatraReplaySettings 
{
	private string currency;
	private string formattedStake;
	private string formattedCurrentStake;
	private long numFreeReplaysLeft;
	private long numReplaysLeft;
	private long numReplaysAfforded;
	private Dictionary<string,string> replaySettings;
	
	public FenvatraReplaySettings( string jsonString )
	{
		JSONNode rootNode = JSON.Parse( jsonString );
		if( rootNode != null )
		{
			currency = rootNode["currency"];
			formattedStake = rootNode["formattedStake"];
			formattedCurrentStake = rootNode["formattedCurrentStake"];
			// The free-replay count is read from the key numFreeReplays; like the other counts, it
			// becomes 0 when parsing fails.
			long.TryParse( rootNode["numFreeReplays"].Value, out numFreeReplaysLeft );
			long.TryParse( rootNode["numReplaysLeft"].Value, out numReplaysLeft );
			long.TryParse( rootNode["numReplaysAfforded"].Value, out numReplaysAfforded );
			// Casts the root to a JSON object and keeps all of its keys, including those already
			// copied into fields above.
			replaySettings = ((JSONClass)rootNode).ToDictionary();
		}
	}

	public FenvatraReplaySettings( JSONNode node )
	{
		if( node != null )
		{
			currency = node["currency"];
			formattedStake = node["formattedStake"];
			formattedCurrentStake = node["formattedCurrentStake"];
			long.TryParse( node["numFreeReplays"].Value, out numFreeReplaysLeft );
			long.TryParse( node["numReplaysLeft"].Value, out numReplaysLeft );
			long.TryParse( node["numReplaysAfforded"].Value, out numReplaysAfforded );
			replaySettings = ((JSONClass)node).ToDictionary();
		}
	}

	public string getFormattedStake() 
	{
		return formattedStake;
	}

	public string getFormattedCurrentStake() 
	{
		return formattedCurrentStake;
	}

	public string getCurrency()
	{
		return currency;
	}
	public long getNumReplaysLeft()
	{
		return numReplaysLeft;
	}
	public long getNumFreeReplaysLeft()
	{
		return numFreeReplaysLeft;
	}
	public long getNumReplaysAfforded()
	{
		return numReplaysAfforded;
	}
	/// <summary>
	/// Replayable means at least one replay is afforded: numReplaysAfforded of 1 gives true, and 0
	/// or an unparsed value gives false. The counts of replays left are not consulted.
	/// </summary>
	public bool getReplayable() 
	{
		return ( numReplaysAfforded > 0 );
	}

	public Dictionary<string,string> getReplaySettings()
	{
		return replaySettings;
	}

	public override string ToString() 
	{
		return "<FenvatraReplaySettings: currency=" + currency + " formattedStake=" + formattedStake + " formattedCurrentStake=" + formattedCurrentStake + " numFreeReplaysLeft=" + numFreeReplaysLeft + " numReplaysLeft=" + numReplaysLeft +" numReplaysAfforded=" + numReplaysAfforded +" replaySettings=" + replaySettings;
	}
}
