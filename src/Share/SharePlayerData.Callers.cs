using System;
using UnityEngine;

namespace Share
{
    /// <summary>
    /// More of the player's data: the exp, the VS medals, the PvP medal bonus
    /// state, the cup state and the further names of its values.
    /// </summary>
    public partial class SharePlayerData
    {
        [SerializeField] private int exp;
        [SerializeField] private int vsWinCount;

        /// <summary>the player's exp (the facilities' level ups need an amount of it)</summary>
        public int Exp { get { return exp; } set { exp = value; } }

        /// <summary>how many PvP battles the player has won</summary>
        public int VsWinCount { get { return vsWinCount; } set { vsWinCount = value; } }

        /// <summary>the VS medals the player holds (a raid's info restores them from the server's count while this is 0)</summary>
        public int MedalNum { get { return VsMedal; } }

        /// <summary>a returning player's countdown runs / the marathon reward is due</summary>
        public bool IsReturnCountdown;
        public bool IsMarathonReward;

        /// <summary>the PvP medal bonus: whether a 24 hour bonus runs, its length and its end</summary>
        public bool IsAny24HourPlayerMedalBonus;
        public TimeSpan VsMedalBonusTime;
        public DateTime VsMedalBonusExpireDate;

        /// <summary>the cup: whether the player holds its key, the time left and when it ends</summary>
        public bool CrowdCupKey;
        public TimeSpan CupRemainingTime;
        public DateTime CupRemainingTimeEndOfNowTime;

        /// <summary>the date the server last sent for the player</summary>
        public DateTime ࢬ;

        /// <summary>when the next stamina point and the next PvP medal come back</summary>
        public DateTime nextRecoverStaminaTime { get { return LastStaminaRecoverDate + StaminaRecoverInterval; } }
        public DateTime nextRecoverDate { get { return LastVsMedalRecoverDate + VsMedalRecoverInterval; } }
    }
}

