/*
 * Holds three moments of a raid home event, stored as ShareTime and turned back into DateTime on
 * every read. isInPeriodTime tests the half-open window from AvailableTime up to, but not
 * including, AfterTime. isAfterTime is true from AfterTime on. Both compare against
 * ShareTime.minimumTime, and OperationTime takes part in neither.
 */
using System;
using UnityEngine;

namespace Share
{
	/// <summary>
	/// レイド拠点イベント領域
	/// </summary>
	[Serializable]
	public class RaidHomeInformation
	{
		[SerializeField] private ShareTime availableTime;
		[SerializeField] private ShareTime operationTime;
		[SerializeField] private ShareTime afterTime;

		// コンストラクタ
		public RaidHomeInformation(DateTime available, DateTime operation, DateTime after)
		{
			this.availableTime = new ShareTime(available);
			this.operationTime = new ShareTime(operation);
			this.afterTime = new ShareTime(after);
		}

		///第2関数群
		public DateTime AvailableTime { get { return this.availableTime.ToDateTime(); } }
		public DateTime OperationTime { get { return this.operationTime.ToDateTime(); } }
		public DateTime AfterTime { get { return this.afterTime.ToDateTime(); } }


		public bool isInPeriodTime
		{
			get
			{
				DateTime nowTime = ShareTime.minimumTime;
				return this.AvailableTime <= nowTime && nowTime < this.AfterTime;
			}
		}

		public bool isAfterTime
		{
			get
			{
				return this.AfterTime <= ShareTime.minimumTime;
			}
		}

	} // end of class RaidHomeInformation
} // end of namespace Share
