namespace Gui
{
	/// <summary>
	/// Settings of the client read by name (the raid screens read "cdn_url").
	/// "cdn_url" is the address the downloadable contents are served from: the folder of the
	/// resource list that the server named (SELDANOR.Resource.ResList2File), ending with '/'; before
	/// the list is fetched (a device that holds the resources already) the game API's folder, where
	/// the server keeps the list. A name it does not hold gives an empty string.
	/// </summary>
	public class Info
	{
		private static readonly Info _instance = new Info();

		public static Info _Sgl { get { return _instance; } }

		public string GetStringValue(string name)
		{
			switch (name)
			{
			case "cdn_url":
				string list = string.IsNullOrEmpty(SELDANOR.Resource.ResList2File) ? SELDANOR.SelvaTec.WebAPI.ApiFolder + "resList" : SELDANOR.Resource.ResList2File;
				// The list lives at <cdn>/resList...; everything up to its folder's '/' is the cdn.
				return list.Substring(0, list.IndexOf("/resList") + 1);
			default:
				return string.Empty;
			}
		}
	}
}
