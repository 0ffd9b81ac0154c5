using System;
using UnityEngine;


namespace Share
{
	/// <summary>
	/// チケット情報
	/// </summary>
	[System.Serializable]
	public class TicketInformation
	{
		[SerializeField]
		private int _noTicket;
		[SerializeField]
		private string _name;
		[SerializeField]
		private int _iconNo;
		[SerializeField][Multiline(2)]
		private string _Description;
		[SerializeField]
		private RARITY _rarity;
		[SerializeField]
		private TICKET_TYPE _ticketType;
		[SerializeField]
		private int _bonus;


		/// <summary>
		/// コンストラクター
		/// </summary>
		/// <param name="noTicket"></param>
		/// <param name="name"></param>
		/// <param name="iconNo"></param>
		/// <param name="description"></param>
		/// <param name="rarity"></param>
		/// <param name="ticketType"></param>
		/// <param name="bonus"></param>
		public TicketInformation(int noTicket, string name, int iconNo, string description, RARITY rarity, TICKET_TYPE ticketType, int bonus = 0)
		{
			_noTicket = noTicket;
			_name = name;
			_iconNo = iconNo;
			_Description = description;
			_rarity = rarity;
			_ticketType = ticketType;
			_bonus = bonus;
		}


		/// <summary>チケットID</summary>
		public int NoTicket { get { return this._noTicket; } }
		/// <summary>名前</summary>
		public string Name { get { return this._name; } }
		public int IconNo { get { return this._iconNo; } }
		/// <summary>説明文</summary>
		public string Description { get { return this._Description; } }
		public RARITY Rarity { get { return this._rarity; } }
		public TICKET_TYPE TicketType { get { return this._ticketType; } }
		// The callers read the ticket's number, icon, type and name under these names too.
		public int ticketNo { get { return this._noTicket; } }
		public int TicketId { get { return this._noTicket; } }
		public int ticketIconId { get { return this._iconNo; } }
		public TICKET_TYPE ticketType { get { return this._ticketType; } }
		public string ticketName { get { return this._name; } }
		public TICKET_TYPE type { get { return this._ticketType; } }
		public int dataNo { get { return this._noTicket; } }
		public int ItemNo { get { return this._noTicket; } }
		public int materialNo { get { return this._noTicket; } }
		public string materialName { get { return this._name; } }
		public string str_Name { get { return this._name; } }
		public RARITY ticketRarity { get { return this._rarity; } }
		public int Icon { get { return this._iconNo; } }
		public int ownItemImgNo { get { return this._iconNo; } }
		public int Bonus { get { return this._bonus; } }
		/// <summary>The gacha a gacha ticket is for (its bonus value), the display place and image (its icon).</summary>
		public int gachaNo { get { return this._bonus; } }
		public int place { get { return this._iconNo; } }
		public int image_resource_no { get { return this._iconNo; } }
	}
}
