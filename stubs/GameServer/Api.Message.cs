// Stand-in for the game server: the inbox calls (getMessage, setMessageRead, getMessageAppendData,
// getAllMessageAppendData, deleteMessage) on the player's messages, refused with the client's 1205xx codes.
using System;
using System.Collections.Generic;

namespace GameServer
{
	public sealed partial class Server
	{
		[Api("getMessageAppendData")]
		private Dictionary<string, object> GetMessageAppendData(Call c) => TakeAppendData(c, new List<object> { c.Long("messageNo") });

		[Api("getAllMessageAppendData")]
		private Dictionary<string, object> GetAllMessageAppendData(Call c) => TakeAppendData(c, List(c, "messageNoList"));

		private static List<object> List(Call c, string key)
		{
			object value;
			List<object> list = c.Data.TryGetValue(key, out value) ? value as List<object> : null;
			if (list == null)
			{
				throw new ApiError(990102, key);
			}
			return list;
		}

		private static MessageData Find(PlayerData p, long no)
		{
			return p.Messages.Find(m => m.MessageNo == no);
		}

		/// <summary>The inbox as SELDANOR.MessageList reads it: messageType as the client's MESSAGE_DATA_TYPE (0 text only,
		/// 1 an attachment, 2 an attachment taken); receive_flg: an attachment not yet taken; item_num, item_sid, item_add:
		/// its number, count and second value, in the order TelretiaOnlineProc's MessageListGet hands them to MessageData.</summary>
		[Api("getMessage")]
		private Dictionary<string, object> GetMessage(Call c)
		{
			PlayerData p = c.NeedPlayer();
			List<object> list = new List<object>();
			foreach (MessageData m in p.Messages)
			{
				list.Add(new Dictionary<string, object>
				{
					{ "messageNo", m.MessageNo },
					{ "title", m.Title },
					{ "textBody", m.TextBody },
					{ "isNew", m.IsNew },
					{ "isRead", m.IsRead },
					{ "receiveDate", m.ReceiveDate },
					{ "messageType", m.Received ? 2 : m.MessageType },
					{ "appendDataType", m.Received ? 0 : m.AppendDataType },
					{ "appendDataValue1", m.AppendDataValue1 },
					{ "appendDataValue2", m.AppendDataValue2 },
					{ "appendDataCnt", m.Received ? 0 : m.AppendDataCnt },
					{ "receive_flg", m.AppendDataType != 0 && !m.Received ? 1 : 0 },
					{ "item_num", m.AppendDataValue1 },
					{ "item_sid", m.Received ? 0 : m.AppendDataCnt },
					{ "item_add", m.AppendDataValue2 },
					{ "kind", m.MessageType }
				});
			}
			return new Dictionary<string, object> { { "messageListCnt", list.Count }, { "messageList", list } };
		}

		[Api("setMessageRead")]
		private Dictionary<string, object> SetMessageRead(Call c)
		{
			PlayerData p = c.NeedPlayer();
			foreach (object no in List(c, "messageReadNoList"))
			{
				MessageData m = Find(p, Convert.ToInt64(no));
				if (m != null)
				{
					m.IsRead = 1;
					m.IsNew = 0;
				}
			}
			foreach (object no in List(c, "messageNewNoList"))
			{
				MessageData m = Find(p, Convert.ToInt64(no));
				if (m != null)
				{
					m.IsNew = 0;
				}
			}
			return new Dictionary<string, object>();
		}

		/// <summary>Whether the attachment fits what the player holds: troops up to World.TroopsLimit, a currency up to the
		/// client's most (ShareShop's MAX_JEWEL, MAX_GOLD; friend points as ShareFriendDB.IsOverFriendPoint).</summary>
		private bool Fits(PlayerData p, MessageData m)
		{
			if (m.AppendDataType == World.AppendTroops)
			{
				return p.Troops.Count + m.AppendDataCnt <= World.TroopsLimit;
			}
			long held = m.AppendDataType == World.AppendGold ? p.Gold : m.AppendDataType == World.AppendJewel ? p.Jewel : m.AppendDataType == World.AppendFriendPt ? p.FriendPt : 0;
			return held + m.AppendDataCnt <= (m.AppendDataType == World.AppendJewel ? 999999 : 999999999);
		}

		/// <summary>Hands the attachments of the messages over, those that fit (as SELDANOR.AppendDataList reads them;
		/// getStatus as the client's GET_ALL_MESSAGE_APPEND_DATA_STATUS: 0 all taken, 1 some left, 2 none taken).</summary>
		private Dictionary<string, object> TakeAppendData(Call c, List<object> numbers)
		{
			PlayerData p = c.NeedPlayer();
			List<MessageData> messages = new List<MessageData>();
			foreach (object no in numbers)
			{
				MessageData m = Find(p, Convert.ToInt64(no));
				Refuse(m == null, 120501, "no such message");
				Refuse(m.AppendDataType == 0, 120502, "no attachment");
				Refuse(m.Received, 120506, "already received");
				messages.Add(m);
			}
			List<object> list = new List<object>();
			int left = 0;
			foreach (MessageData m in messages)
			{
				if (!Fits(p, m))
				{
					left++;
					continue;
				}
				if (m.AppendDataType == World.AppendGold)
				{
					p.Gold += m.AppendDataCnt;
				}
				else if (m.AppendDataType == World.AppendJewel)
				{
					p.Jewel += m.AppendDataCnt;
				}
				else if (m.AppendDataType == World.AppendFriendPt)
				{
					p.FriendPt += m.AppendDataCnt;
				}
				for (int i = 0; m.AppendDataType == World.AppendTroops && i < m.AppendDataCnt; i++)
				{
					p.Troops.Add(new TroopsData { UTroopsIdx = World.NextUTroopsIdx++, TroopsNo = m.AppendDataValue1, Date = Now() });
				}
				m.Received = true;
				m.IsRead = 1;
				m.IsNew = 0;
				list.Add(new Dictionary<string, object>
				{
					{ "appendDataType", m.AppendDataType },
					{ "appendDataValue1", m.AppendDataValue1 },
					{ "appendDataValue2", m.AppendDataValue2 },
					{ "appendDataCnt", m.AppendDataCnt }
				});
			}
			return new Dictionary<string, object> { { "appendDataListCnt", list.Count }, { "appendDataList", list }, { "getStatus", left == 0 ? 0 : list.Count > 0 ? 1 : 2 } };
		}

		[Api("deleteMessage")]
		private Dictionary<string, object> DeleteMessage(Call c)
		{
			PlayerData p = c.NeedPlayer();
			List<MessageData> messages = new List<MessageData>();
			foreach (object no in List(c, "messageNoList"))
			{
				MessageData m = Find(p, Convert.ToInt64(no));
				Refuse(m == null, 120501, "no such message");
				messages.Add(m);
			}
			foreach (MessageData m in messages)
			{
				p.Messages.Remove(m);
			}
			return new Dictionary<string, object>();
		}
	}
}
