/*
 * A profile screen that shows castle level, AP, gold, experience and the player ID, and lets the
 * player edit their name and two ranking areas. Awake wires the handlers once. Start reads the
 * castle data, copies the name and both areas into working fields and fills every label; it runs
 * again after each save attempt to redraw from the stored data. Edits stay local until
 * checkCloseAsync sends the name and both areas in a single UpdateCastleDataAsync call behind a
 * waiting window. Its callback reports true on success, or false after an error alert.
 */
using UnityEngine;

[GUI_TownB_ContentsAttribute("GUI/Contents/KingdomInfo")]
public class GUI_TownB_KingdomInfo : GUI_TownB_Contents {
	/// <summary>
	/// checkPlayerName truncates to this many characters; a 12-character name keeps only its first
	/// 10.
	/// </summary>
	public const int InputCharLengthLimit = 10;

	enum InputData_e {
		playerName
	}
	
	enum SelectData_e {
		livingArea,
		homeTownArea
	}
	
	[SerializeField] UILabel
		level_label,
		ap_label,
		money_label,
		exp_label;
	[SerializeField] UIInput input_playerName;	// プレイヤー名入力欄
	
	[SerializeField] UISprite edit_button;
	[SerializeField] GUI_TownB_AreaSelection selection_livingArea;		// ランキング 住んでいる場所設定
	[SerializeField] GUI_TownB_AreaSelection selection_homeTownArea;	// ランキング 故郷設定
	[SerializeField] UILabel id_label;
	[SerializeField] UIButton copy_button;
	
	Share.CastleData m_CastleData;
	
	/// <summary>
	/// The last submitted name; clicking the input field puts it back into the field.
	/// </summary>
	string BackupPlayerName;
	
	/// <summary>
	/// Pending area choices that are sent at close; livingArea maps to ShopSize and homeTownArea to
	/// CastleSize.
	/// </summary>
	Share.AREA livingArea,homeTownArea;
	
	// ロード時処理
	void Awake()
	{
		// The area selectors take the contents' sortingOrder as their base depth.
		selection_livingArea.setBaseDepth( sortingOrder );
		selection_homeTownArea.setBaseDepth( sortingOrder );
		initPlayerName();
		
		observeEvt();
	}
	
	// 表示時処理
	void Start()
	{
		m_CastleData = ShareFactoryDB.INSTANCE.GetCastleData();
		
		BackupPlayerName = m_CastleData.PlayerName;
		livingArea = m_CastleData.ShopSize;
		homeTownArea = m_CastleData.CastleSize;
		
		level_label.text = ""+m_CastleData.Level;
		ap_label.text = ""+m_CastleData.MaxWspirit;
		// The format "#,###0" groups thousands: 1234567 becomes "1,234,567", and 0 still shows as
		// "0".
		money_label.text = ""+SharePlayerDB.Instance.GetPlayerData().Gold.ToString("#,###0");
		exp_label.text = string.Format(
			"{0:#,###0} / {1:#,###0}",
			m_CastleData.NextExp,
			m_CastleData.NextExp
			);
		
		input_playerName.text = m_CastleData.PlayerName;
		
		selection_livingArea.CurrentArea = m_CastleData.ShopSize;
		selection_homeTownArea.CurrentArea = m_CastleData.CastleSize;
		
		// -----------------------------------------------------
		// ユーザーコード更新
		// -----------------------------------------------------
		
		Share.SharePlayerData player_data = SharePlayerDB.Instance.GetPlayerData();		
		// The zeros pad to nine digits with group separators, so 12345 becomes "000,012,345".
		id_label.text = player_data.PlayerId.ToString("000,000,000");
		
	}
	
	/// <summary>
	/// The name is cleaned first so the server receives the truncated or default name. The method
	/// then returns at once while the server call finishes later through the captured callback.
	/// </summary>
	public override bool checkCloseAsync( System.Action<bool> callback )
	{
		var _callback = callback;
		
		//-----[ 最後のインプットチェック ]-----
		
		checkPlayerName();
		
		// 更新処理待機用ウインドウ
		Gui.SingletonBase<GUI_ServerCommunicate>.Instance.show = true;

		// This sends the field's current text, so an edit that was never submitted is still saved.
		ShareFactoryDB.INSTANCE.UpdateCastleDataAsync(
			input_playerName.text,livingArea,homeTownArea,
			(code,error) =>{

				Gui.SingletonBase<GUI_ServerCommunicate>.Instance.show = false;
				var errorWindow = Gui.SingletonBase<GUI_TownB_AlertWindowEx>.Instance.realContents.alertBasicC;
				
				// [通信成功]
				if( code == Share.SERVER_TITLE_CODE.NONE && error == Share.SERVER_CODE.Success )
				{
					// ヘッダのプレイヤー名を更新しておく
					m_CastleData.playerName = input_playerName.text;
					
					Start ();
					_callback( true );
				}
				else
				{
					// A communication error takes precedence. Title codes are mapped to specific
					// messages only when the call itself reported Success.
					if( error != Share.SERVER_CODE.Success )
					{
						errorWindow.showServerCommonError( (int)code, error );
					}
					else if(code != Share.SERVER_TITLE_CODE.NONE)
					{ // [gui error]
					
						switch( code )
						{
							// ユーザー名に使用不可能な文字が含まれていた場合
							case Share.SERVER_TITLE_CODE.PROFILE_INCLUDE_NG_LETTER_IN_USER_NAME:
							// Both rejection codes share one message.
							case Share.SERVER_TITLE_CODE.PROFILE_INCLUDE_NG_WORD_IN_USER_NAME:
								errorWindow.show("使えない文字がありました","使えない文字が含まれています。\nもう一度入力しなおしてください。");
							break;
							// ユーザー名に空文字列が送られてきた場合
							case Share.SERVER_TITLE_CODE.PROFILE_NOT_INPUT_USER_NAME:
								errorWindow.show("入力エラー","名前が入力されていません。\n入力しなおしてください。");
							break;
							
							default:
								errorWindow.showServerCommonError( (int)code, error );
							break;
						}
					}
				
					// On failure, Start reloads the stored data. This overwrites the edited name,
					// the area fields and the selectors before reporting false.
					Start();
					_callback( false );
				}
				}
		);
		return true; // 保留状態を返す
	}
	
	// 
	// 関数
	// 
	void observeEvt()
	{
		// ランキング 住んでいる場所設定
		selection_livingArea.onSelected += ( area )=>{
			// The alert appears only when the choice actually changes; picking the current area
			// again does nothing.
			if (livingArea != area) {
				livingArea = area;
				showChangeAreaAlert();
			}
		};
		
		// ランキング 故郷設定
		selection_homeTownArea.onSelected += ( area )=>{
			if (homeTownArea != area) {
				homeTownArea = area;
				showChangeAreaAlert();	
			}
		};
		
		// プレイヤー名編集ボタン
		UIEventListener.Get( edit_button.gameObject ).onClick += ( go ) => {
			// プレイヤー名入力欄の入力ポジションを制御しなければならないから
			input_playerName.isSelected = true;
		};
		
		// ユーザーID
		UIEventListener.Get( copy_button.gameObject ).onClick += (go) =>{
			// This copies the formatted label text, padding zeros and separators included.
			ClipBoard.Copy( id_label.text );
			
			var errorWindow = Gui.SingletonBase<GUI_TownB_AlertWindowEx>.Instance.realContents.alertBasicC;
			errorWindow.show("コピー完了","ユーザーIDをコピーしました。");
		};
	}
	
	void showChangeAreaAlert()
	{		
		var errorWindow = Gui.SingletonBase<GUI_TownB_AlertWindowEx>.Instance.realContents.alertBasicC;
		errorWindow.show("地域の設定を変更しました","地域の設定は\n次回ランキング開始時に有効になります。");
	}
	
	//
	// プレイヤー名入力関係の処理
	//
	
	// 初期化
	void initPlayerName()
	{
		// On submit, the text is cleaned, recorded as the committed name and copied straight into
		// the visible label.
		input_playerName.onSubmit.Add( new EventDelegate(()=>{
			checkPlayerName();
			BackupPlayerName = input_playerName.text;
			input_playerName.label.text = input_playerName.text;
		}));
		
		UIEventListener.Get( input_playerName.gameObject ).onClick += (go)=>{
			input_playerName.text = BackupPlayerName;
			
			ShareAction.instance.GameAction( Share.ACTION.TAP, null );
		};
	}
	
	void checkPlayerName()
	{
		// Length counts UTF-16 code units, and Substring keeps the first InputCharLengthLimit of
		// them.
		if( InputCharLengthLimit < input_playerName.text.Length )
			input_playerName.text = input_playerName.text.Substring( 0, InputCharLengthLimit );
		
		// An empty name is replaced with a fixed default rather than being sent blank.
		if( input_playerName.text == string.Empty )
			input_playerName.text = "ムゲンナイツ";
	}
	
	
	// レイアウト
	public override void setupLayout(GUI_TownB_ContentsLayout layout, UIPanel panel )
	{
		// Only the top, left and right edges follow the panel; the bottom is left unanchored.
		UIWidget widget = GetComponent<UIWidget>();
		widget.topAnchor.target = panel.transform;
		widget.leftAnchor.target = panel.transform;
		widget.rightAnchor.target = panel.transform;
	}
}
