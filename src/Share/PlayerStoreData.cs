using System.Collections.Generic;

namespace Share
{
	/// <summary>
	/// One server error text, kept by its error number. The text is a format string with {0} for
	/// the dialog's own message.
	/// </summary>
	public class PlayerStoreData
	{
		/// <summary>Added to an error code when the error came from a volume purchase request.</summary>
		public const int NEED_REQUEST_VOLUME_PURCHASE_BASE = 10000;

		public int id;
		public string text;

		public PlayerStoreData(int aId, string aText)
		{
			this.id = aId;
			this.text = aText;
		}
	}

	/// <summary>
	/// The server error texts by error number; Find gives null for a number not held.
	/// </summary>
	public class PlayerStoreDB
	{
		private List<PlayerStoreData> list = new List<PlayerStoreData>();

		public PlayerStoreData Find(int id)
		{
			return this.list.Find(a => a.id == id);
		}
	}
}
