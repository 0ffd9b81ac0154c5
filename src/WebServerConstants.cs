/// <summary>Error codes of the game server that the client treats on their own.</summary>
public static class WebServerConstants
{
	/// <summary>The client is too old: a new version must be installed (the version-up code).</summary>
	public const int ERROR_CODE_NEW_CLIENT_REQUEST_ERROR = 990110;
}
