/*
 * Plain holder for a user's name, profile picture URL, email and ranking. It is filled through
 * constructors or public setters and read through getters. Ranking stays null unless the
 * four-argument constructor or setRanking sets it.
 */
using UnityEngine;

public class FenvatraUserInfo {
	private string userName;
	private string profilePictureURL;
	private string email;
	private string ranking;
	
	public FenvatraUserInfo()
	{
		
	}
	
	public FenvatraUserInfo( string userName, string profilePictureURL, string email )
	{
		this.userName = userName;
		this.profilePictureURL = profilePictureURL;
		this.email = email;
	}
	
	public FenvatraUserInfo( string userName, string profilePictureURL, string email, string ranking )
	{
		this.userName = userName;
		this.profilePictureURL = profilePictureURL;
		this.email = email;
		this.ranking = ranking;
	}
	
	public void setEmail( string email )
	{
		this.email = email;
	}

	/// <summary>
	/// Sets profilePictureURL, which is the field getProfilePicture returns.
	/// </summary>
	public void setProfilePicture( string profilePictureURL )
	{
		this.profilePictureURL = profilePictureURL;
	}

	public void setRanking( string ranking )
	{
		this.ranking = ranking;
	}

	public void setUserName( string userName )
	{
		this.userName = userName;
	}
	
	public string getEmail()
	{
		return email;
	}

	public string getProfilePicture()
	{
		return profilePictureURL;
	}

	public string getRanking()
	{
		return ranking;
	}

	public string getUserName()
	{
		return userName;
	}
}
