using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Ionic.Zlib;

public partial class TelretiaOnlineProc : SingletonMonoBehaviour< TelretiaOnlineProc >
{
	/// <summary>
	///  무기 목록 조회하기 
	/// </summary>
	public static IEnumerator UpdateGetShareWeaponStoreDataList ( System.Action< Share.SERVER_CODE > fpOnComplete_ = null )
	{
		Share.SERVER_CODE serverResult = Share.SERVER_CODE.OK;

		// The number passed here must match the one passed to PostUpdateNewFlags on success, as
		// with 4 for weapon materials and 6 for tickets.
		PreUpdateNewFlags( 3 );

		while ( true )
		{
			serverResult = Share.SERVER_CODE.OK;

			// isConnecting is a shared flag, so only one request runs at a time. Every path below
			// clears it again before yielding further, or later requests would wait forever.
			while ( isConnecting == true )
			{
				yield return null;
			}

			isConnecting = true;
			SELDANOR.Generic.check( instance, "weapon" );
			while ( SELDANOR.Generic.isDone() == false )
			{
				yield return null;
			}
			isConnecting = false;

			// A request still not done counts as an error even after the wait loop, so a result is
			// never read from an unfinished request.
			if ( IsServerError() || SELDANOR.Generic.isError() || SELDANOR.Generic.isDone() == false )
			{
				//	Error 처리
				if ( IsServerResultError( out serverResult ) == true )
				{
				}
				else if ( IsWebError() == true )
				{
					serverResult = Share.SERVER_CODE.CANT_CONNECTION;
				}
				else
				{
					serverResult = ( Share.SERVER_CODE )SELDANOR.Generic.getErrorCode();
				}

				// The dialog finishes before the retry decision, so the player sees each
				// connection failure before the request is sent again.
				yield return instance.StartCoroutine( ShareErrorDialog( (int)serverResult, serverResult ) );

				// Only connection loss and timeout retry, and they retry with no limit. Any other
				// non-fatal error falls through to the break and reports its code to the callback.
				if ( serverResult == Share.SERVER_CODE.CANT_CONNECTION || serverResult == Share.SERVER_CODE.TIME_OUT )
				{
					//	재접속 후 다시 요청한다.
					continue;
				}
				else if ( IsFatalError( (int)serverResult ) == true )
				{
					//	Fatal Error 처리시 ParentProc 이 예약돼있으므로 여기서는 아무 처리도 하지 말고 넘어간다.
					yield break;
				}
			}
			else
			{
				//	서버로 갱신한 데이터를 세팅한다.
				GameDataHolder.Instance.SetupShareWeaponStoreDataListFromServer();

				// Runs only after the new list is stored, so flags are never updated from a failed
				// request.
				PostUpdateNewFlags( 3 );
			}

			// Reached after success or a non-retry, non-fatal error. In both cases the loop ends
			// and serverResult holds OK or the error code.
			break;
		}

		//	완료 콜백 호출
		if ( fpOnComplete_ != null )
		{
			// serverResult is OK only when the last attempt succeeded.
			fpOnComplete_( serverResult );
		}

		yield break;
	}


	/// <summary>
	///  무기 재료 목록 조회하기 
	/// </summary>
	public static IEnumerator UpdateGetShareWeaponStoreMaterialDataList ( System.Action< Share.SERVER_CODE > fpOnComplete_ = null )
	{
		Share.SERVER_CODE serverResult = Share.SERVER_CODE.OK;

		// Same pairing as the weapon list, using 4.
		PreUpdateNewFlags( 4 );

		while ( true )
		{
			serverResult = Share.SERVER_CODE.OK;

			// Waits for any other request that is using the shared busy flag.
			while ( isConnecting == true )
			{
				yield return null;
			}

			isConnecting = true;
			SELDANOR.Generic.check( instance, "weaponMaterial" );
			while ( SELDANOR.Generic.isDone() == false )
			{
				yield return null;
			}
			isConnecting = false;

			if ( IsServerError() || SELDANOR.Generic.isError() || SELDANOR.Generic.isDone() == false )
			{
				//	Error 처리
				if ( IsServerResultError( out serverResult ) == true )
				{
				}
				else if ( IsWebError() == true )
				{
					serverResult = Share.SERVER_CODE.CANT_CONNECTION;
				}
				else
				{
					serverResult = ( Share.SERVER_CODE )SELDANOR.Generic.getErrorCode();
				}

				yield return instance.StartCoroutine( ShareErrorDialog( (int)serverResult, serverResult ) );

				if ( serverResult == Share.SERVER_CODE.CANT_CONNECTION || serverResult == Share.SERVER_CODE.TIME_OUT )
				{
					//	재접속 후 다시 요청한다.
					continue;
				}
				else if ( IsFatalError( (int)serverResult ) == true )
				{
					//	Fatal Error 처리시 ParentProc 이 예약돼있으므로 여기서는 아무 처리도 하지 말고 넘어간다.
					yield break;
				}
			}
			else
			{
				//	서버로 갱신한 데이터를 세팅한다.
				GameDataHolder.Instance.SetupShareWeaponMaterialStoreDataListFromServer();

				PostUpdateNewFlags( 4 );
			}

			break;
		}

		//	완료 콜백 호출
		if ( fpOnComplete_ != null )
		{
			fpOnComplete_( serverResult );
		}

		yield break;
	}


	/// <summary>
	///  티켓 목록 조회하기 
	/// </summary>
	public static IEnumerator UpdateGetShareTicketStoreDataList ( System.Action< Share.SERVER_CODE > fpOnComplete_ = null )
	{
		Share.SERVER_CODE serverResult = Share.SERVER_CODE.OK;

		// Same pairing as the weapon list, using 6.
		PreUpdateNewFlags( 6 );

		while ( true )
		{
			serverResult = Share.SERVER_CODE.OK;

			// Waits for any other request that is using the shared busy flag.
			while ( isConnecting == true )
			{
				yield return null;
			}

			isConnecting = true;
			SELDANOR.Generic.check( instance, "ticket" );
			while ( SELDANOR.Generic.isDone() == false )
			{
				yield return null;
			}
			isConnecting = false;

			if ( IsServerError() || SELDANOR.Generic.isError() || SELDANOR.Generic.isDone() == false )
			{
				//	Error 처리
				if ( IsServerResultError( out serverResult ) == true )
				{
				}
				else if ( IsWebError() == true )
				{
					serverResult = Share.SERVER_CODE.CANT_CONNECTION;
				}
				else
				{
					serverResult = ( Share.SERVER_CODE )SELDANOR.Generic.getErrorCode();
				}

				yield return instance.StartCoroutine( ShareErrorDialog( (int)serverResult, serverResult ) );

				if ( serverResult == Share.SERVER_CODE.CANT_CONNECTION || serverResult == Share.SERVER_CODE.TIME_OUT )
				{
					//	재접속 후 다시 요청한다.
					continue;
				}
				else if ( IsFatalError( (int)serverResult ) == true )
				{
					//	Fatal Error 처리시 ParentProc 이 예약돼있으므로 여기서는 아무 처리도 하지 말고 넘어간다.
					yield break;
				}
			}
			else
			{
				//	서버로 갱신한 데이터를 세팅한다.
				GameDataHolder.Instance.SetupShareTicketStoreDataListFromServer();

				PostUpdateNewFlags( 6 );
			}

			break;
		}

		//	완료 콜백 호출
		if ( fpOnComplete_ != null )
		{
			fpOnComplete_( serverResult );
		}

		yield break;
	}



	/// <summary>
	///  공격 편성 DB 조회하기 
	/// </summary>
	public static IEnumerator UpdateShareOffensePartyDBFromSaveData ( System.Action< Share.SERVER_CODE > fpOnComplete_ = null )
	{
		// Unlike the store lists, the party setups touch no new flags.
		Share.SERVER_CODE serverResult = Share.SERVER_CODE.OK;

		while ( true )
		{
			serverResult = Share.SERVER_CODE.OK;

			// Waits for any other request that is using the shared busy flag.
			while ( isConnecting == true )
			{
				yield return null;
			}

			isConnecting = true;
			SELDANOR.Generic.check( instance, "offenseParty" );
			while ( SELDANOR.Generic.isDone() == false )
			{
				yield return null;
			}
			isConnecting = false;

			if ( IsServerError() || SELDANOR.Generic.isError() || SELDANOR.Generic.isDone() == false )
			{
				//	Error 처리
				if ( IsServerResultError( out serverResult ) == true )
				{
				}
				else if ( IsWebError() == true )
				{
					serverResult = Share.SERVER_CODE.CANT_CONNECTION;
				}
				else
				{
					serverResult = ( Share.SERVER_CODE )SELDANOR.Generic.getErrorCode();
				}

				yield return instance.StartCoroutine( ShareErrorDialog( (int)serverResult, serverResult ) );

				if ( serverResult == Share.SERVER_CODE.CANT_CONNECTION || serverResult == Share.SERVER_CODE.TIME_OUT )
				{
					//	재접속 후 다시 요청한다.
					continue;
				}
				else if ( IsFatalError( (int)serverResult ) == true )
				{
					//	Fatal Error 처리시 ParentProc 이 예약돼있으므로 여기서는 아무 처리도 하지 말고 넘어간다.
					yield break;
				}
			}
			else
			{
				//	서버로 갱신한 데이터를 세팅한다.
				GameDataHolder.Instance.SetupSharePartyDBFromSaveDataFromServer();
			}

			break;
		}

		//	완료 콜백 호출
		if ( fpOnComplete_ != null )
		{
			fpOnComplete_( serverResult );
		}

		yield break;
	}


	/// <summary>
	///  방어 편성 DB 조회하기 
	/// </summary>
	public static IEnumerator UpdateShareDefensePartyDBFromSaveData ( System.Action< Share.SERVER_CODE > fpOnComplete_ = null, float fWaitForNotifyErrorDialog = 0.0f )
	{
		// fWaitForNotifyErrorDialog is passed only to the error dialog. It does not delay the
		// request.
		Share.SERVER_CODE serverResult = Share.SERVER_CODE.OK;

		while ( true )
		{
			serverResult = Share.SERVER_CODE.OK;

			// Waits for any other request that is using the shared busy flag.
			while ( isConnecting == true )
			{
				yield return null;
			}

			isConnecting = true;
			SELDANOR.Generic.check( instance, "defenseParty" );
			while ( SELDANOR.Generic.isDone() == false )
			{
				yield return null;
			}
			isConnecting = false;

			if ( IsServerError() || SELDANOR.Generic.isError() || SELDANOR.Generic.isDone() == false )
			{
				//	Error 처리
				if ( IsServerResultError( out serverResult ) == true )
				{
				}
				else if ( IsWebError() == true )
				{
					serverResult = Share.SERVER_CODE.CANT_CONNECTION;
				}
				else
				{
					serverResult = ( Share.SERVER_CODE )SELDANOR.Generic.getErrorCode();
				}

				yield return instance.StartCoroutine( ShareErrorDialog( (int)serverResult, serverResult, odokitime: fWaitForNotifyErrorDialog ) );

				if ( serverResult == Share.SERVER_CODE.CANT_CONNECTION || serverResult == Share.SERVER_CODE.TIME_OUT )
				{
					//	재접속 후 다시 요청한다.
					continue;
				}
				else if ( IsFatalError( (int)serverResult ) == true )
				{
					//	Fatal Error 처리시 ParentProc 이 예약돼있으므로 여기서는 아무 처리도 하지 말고 넘어간다.
					yield break;
				}
			}
			else
			{
				//	서버로 갱신한 데이터를 세팅한다.
				GameDataHolder.Instance.SetupShareDefenceDBFromSaveDataFromServer();
			}

			break;
		}

		//	완료 콜백 호출
		if ( fpOnComplete_ != null )
		{
			fpOnComplete_( serverResult );
		}

		yield break;
	}


	/// <summary>
	///  성채 전투 데이터 일괄 조회 
	///  UpdateTroops, UpdateWeapons, UpdateCrystals , UpdateGuardians, UpdateEvolutionMaterials, UpdateWeaponMaterials, UpdateTickets 를 모두 불러옴
	/// </summary>
	public static IEnumerator UpdateTownBattleDataTotal ( System.Action< Share.SERVER_CODE > fpOnComplete_ = null )
	{
		// Never changed below, so the callback always receives OK, whatever the individual updates
		// returned.
		Share.SERVER_CODE serverResult = Share.SERVER_CODE.OK;

		//	일군(보유 부대)
		yield return instance.StartCoroutine( UpdateTroops() );
		//	무기(보유 무기)
		yield return instance.StartCoroutine( UpdateWeapons() );
		//	크리스탈(보유 크리스탈)
		yield return instance.StartCoroutine( UpdateCrystals( null, true ) );
		//	부대 강화 재료
		yield return instance.StartCoroutine( UpdateGuardians( null, 0.0f ) );
		//	별 조각(진화 재료, 보유 재료)
		yield return instance.StartCoroutine( UpdateEvolutionMaterials() );
		//	무기 재료(보유 재료)
		yield return instance.StartCoroutine( UpdateWeaponMaterials() );
		//	소탕권/소환권(보유 목록)
		yield return instance.StartCoroutine( UpdateTickets() );

		//	완료 콜백 호출
		if ( fpOnComplete_ != null )
		{
			fpOnComplete_( serverResult );
		}

		yield break;
	}
}
