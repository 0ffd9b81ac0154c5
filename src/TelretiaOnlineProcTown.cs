/*
 * Sends the player's offense party setup to the server. Each party in ShareTroopsDB is copied into
 * the SELDANOR party list: existing entries are updated in place and new ones are appended. The
 * main party number is then set, and the request runs under the shared isConnecting flag. On
 * success, offense parties are reloaded through UpdateOffenseParty. On failure, the error is
 * mapped to a barracks code plus a general code, a dialog is shown, and the request is retried
 * after a lost connection or a timeout. Unless a fatal error ends the coroutine, the callback
 * receives both codes.
 */
using UnityEngine;
using System.Collections;
using Ionic.Zlib;

public partial class TelretiaOnlineProc : SingletonMonoBehaviour< TelretiaOnlineProc >
{
	/// <summary>
	///  성채 전투 > 편성 > 공격 편성 등록
	/// </summary>
	public static IEnumerator UpdateSetShareOffenseParty ( System.Action< Share.SERVER_BARRACKS_CODE, Share.SERVER_CODE > fpOnComplete_ = null )
	{
		Share.SERVER_BARRACKS_CODE serverBarracksResult = Share.SERVER_BARRACKS_CODE.OK;
		Share.SERVER_CODE serverResult = Share.SERVER_CODE.OK;

		// PartyList 에 정보를 채운다.

		SELDANOR.PartyList partyList = SELDANOR.Barracks.getPartyList();

		for ( int i = 0; i < ShareTroopsDB.instance.GetParties().Length; i++ )
		{
			long troopsUid = GetuIdx( ShareTroopsDB.Instance.GetParties()[ i ].LeaderTroopsUid, uIdxType.TROOPS ); //TroopsMasterUid
			long hostUid = GetuIdx( ShareTroopsDB.instance.GetParties()[ i ].GetSubTroopsUid( 0 ), uIdxType.TROOPS ); //  host
			long support1Uid = GetuIdx( ShareTroopsDB.instance.GetParties()[ i ].GetSubTroopsUid( 1 ), uIdxType.TROOPS );	//	객원1
			long support2Uid = GetuIdx( ShareTroopsDB.instance.GetParties()[ i ].GetSubTroopsUid( 2 ), uIdxType.TROOPS );	//	객원2
			long support3Uid = GetuIdx( ShareTroopsDB.instance.GetParties()[ i ].GetSubTroopsUid( 3 ), uIdxType.TROOPS );	//	객원3
			// Empty sub slots come back from GetuIdx as 0 and are sent as -1. The leader uid is
			// sent unchanged.
			if ( hostUid == 0 )
				hostUid = -1;
			if ( support1Uid == 0 )
				support1Uid = -1;
			if ( support2Uid == 0 )
				support2Uid = -1;
			if ( support3Uid == 0 )
				support3Uid = -1;

			// Indexes past the server list's count become new items. For example, with 3 existing
			// entries and 5 local parties, i = 3 and 4 append party numbers 4 and 5.
			if ( i > SELDANOR.Barracks.getPartyList().count - 1 )
			{
				SELDANOR.PartyListItem set = new SELDANOR.PartyListItem( i + 1, troopsUid, hostUid, support1Uid, support2Uid, support3Uid );
				partyList.addParty( set );		//	유저 공격 편성 리스트
			}
			else
			{
				partyList.partyList( i ).troopsId = troopsUid;
				partyList.partyList( i ).host = hostUid;
				partyList.partyList( i ).support1 = support1Uid;
				partyList.partyList( i ).support2 = support2Uid;
				partyList.partyList( i ).support3 = support3Uid;
				partyList.partyList( i ).partyNo = i + 1;
			}
		}

		// campPartyIndex is 0-based, so index 0 becomes main party 1.
		partyList.setMainPartyNo( ShareFactoryDB.INSTANCE.GetCastleData().campPartyIndex + 1 );		//	대표 공격 편성 인덱스

		while ( true )
		{
			// Both results are reset on each retry, so a stale error from the previous attempt is
			// not reported.
			serverResult = Share.SERVER_CODE.OK;
			serverBarracksResult = Share.SERVER_BARRACKS_CODE.OK;

			while ( isConnecting == true )
			{
				yield return null;
			}

			isConnecting = true;
			SELDANOR.Barracks.setOffenseParty ( instance );
			while ( SELDANOR.Barracks.isDone() == false )
			{
				yield return null;
			}
			isConnecting = false;

			if ( IsServerError() || SELDANOR.Barracks.isError() || SELDANOR.Barracks.isDone() == false )
			{
				//	Error 처리
				if ( IsServerResultError( out serverResult ) == true )
				{
					// A server result error carries a barracks-specific value in serverResult, so
					// it is reinterpreted as a barracks code and the general result becomes
					// PROC_ERROR.
					serverBarracksResult = ( Share.SERVER_BARRACKS_CODE ) serverResult;
					serverResult = Share.SERVER_CODE.PROC_ERROR;
				}
				else if ( IsWebError() == true )
				{
					serverBarracksResult = ( Share.SERVER_BARRACKS_CODE ) Share.SERVER_CODE.CANT_CONNECTION;
					serverResult = Share.SERVER_CODE.CANT_CONNECTION;
				}
				else
				{
					serverBarracksResult = ( Share.SERVER_BARRACKS_CODE ) SELDANOR.Barracks.getErrorCode();
					serverResult = Share.SERVER_CODE.PROC_ERROR;
				}

				// This leaves the loop with no dialog, and the callback still receives
				// SET_OFFENSE_PARTY_COST_OVER.
				if ( serverBarracksResult == Share.SERVER_BARRACKS_CODE.SET_OFFENSE_PARTY_COST_OVER )	//	성채편성에서 COST 초과가 발생했을 시, DIALOG를 띄우지 않는다.
				{
					break;
				}

				yield return instance.StartCoroutine( ShareErrorDialog( ( int ) serverBarracksResult, serverResult ) );

				if ( serverBarracksResult == ( Share.SERVER_BARRACKS_CODE ) Share.SERVER_CODE.CANT_CONNECTION || serverBarracksResult == ( Share.SERVER_BARRACKS_CODE ) Share.SERVER_CODE.TIME_OUT )
				{
					//	재접속 후 다시 요청한다.
					continue;
				}
				else if ( IsFatalError( ( int ) serverBarracksResult ) == true )
				{
					//	Fatal Error 처리시 ParentProc 이 예약돼있으므로 여기서는 아무 처리도 하지 말고 넘어간다.
					yield break;
				}
			}
			else
			{
				//	서버로 갱신한 데이터를 세팅한다.
				yield return instance.StartCoroutine( UpdateOffenseParty () );
			}

			// Other non-fatal errors also end here and are reported only through the callback.
			break;
		}

		if ( fpOnComplete_ != null )
		{
			fpOnComplete_( serverBarracksResult, serverResult );
		}

		yield break;
	}

}
