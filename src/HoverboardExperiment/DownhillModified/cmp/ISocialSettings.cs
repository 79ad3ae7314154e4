// The stored social account credentials handed to the social platform.
public interface ISocialSettings
{
	string userID { get; set; }
	string userKey { get; set; }
	void ClearCredentials();
}
