/*
 * Holds one ticket record (number, name, icon number, description, rarity, ticket type and bonus),
 * set once in the constructor and exposed only through read-only getters; the bonus is 0 when not
 * given.
 */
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
		/// <summary>
		/// Multiline(2) makes the Unity Inspector show the description in a two-line text box.
		/// </summary>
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
		public int Bonus { get { return this._bonus; } }
	}
}
