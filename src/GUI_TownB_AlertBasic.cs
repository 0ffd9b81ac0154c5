using UnityEngine;
using System;
using System.Text;
using Share;


[GUI_TownB_AlertAttribute( "GUI/Alert/Basic" )]
public class GUI_TownB_AlertBasic : GUI_TownB_AlertContentBase
{
	public const int	W	= 720;
	public const int	H	= 450;

	[SerializeField] private UIButton	_bt;	// デコレーションで余裕を持たせて下に置いているので、別の要素が出来た場合は、見た目的に注意
	[SerializeField] private UILabel	_body;
	
	event Action		onOk;
	bool				onOkCloseDisable = false;	// trueの場合、closeしない
	bool				isCheck;		// the check button's state (showPartyCostOver clears it)
	bool				isDebugCheck;
	public bool		mIsShowGold;	// flags the callers set before show(); nothing else reads them
	public bool		_mSe;
	public bool		_mBlockCancel;
	public bool		m_isHideStartCleanup;

	//----------------------------------------------------------------
	public UIButton	OkButton
	{
		get{ return _bt; }
	}
	/// <summary>Whether the OK (positive) button shows; shown again whenever the alert is disabled.</summary>
	public bool isVisiblePositive
	{
		get{ return _bt.gameObject.activeSelf; }
		set{ _bt.gameObject.SetActive( value ); }
	}
	public bool OnOkCloseDisable
	{
		get{ return onOkCloseDisable; }
		set{ onOkCloseDisable = value; }
	}

	//################################################################
	// Private/Protected Methods
	//################################################################
	//----------------------------------------------------------------
	void Awake()
	{
		// ボタンに対して、同じアンカーを指定し続けると、アンカー変更が効かなくなってしまう場合がある。
		//		0から数えて、遠い親では効かず、直近の親ならあるいは。
#if true
		Transform parent = transform.parent;	// the contents root: getAlert adds each content as a child of the window

		UIWidget widget = _bt.GetComponent<UIWidget>() as UIWidget;
		widget.leftAnchor.target	= parent;
		widget.rightAnchor.target	= parent;
		widget.bottomAnchor.target	= parent;	// 下に余裕を持たせているが、変なデコレーションや要素が入ると、そのケアが必要
		widget.topAnchor.target		= parent;
#endif
		observeEvt();
	}

	//----------------------------------------------------------------
	void observeEvt()
	{
#if true
		// プレハブを開きっぱなしの時、UIButtonが動かなくなることがあるので、
		// 値を一瞬変えて再描画を強制的に発生させる。これで治る。良い採用方法とはいえませんが。
		UISprite bg =_bt.GetComponent<UISprite>() as UISprite;
		basicWindow.onShow += ()=>{
			float d = bg.alpha;
			bg.alpha = d-0.01f;
			bg.alpha = d;
		};
#endif
	}

	//###############################################################
	// Public Methods
	//################################################################
	protected override void show()
	{
		show( W, H );
	}
	public void show( string aTitle, string aBody, Action aOnOk=null )
	{
		Title = aTitle;
		_body.text = aBody;
		onOk  = aOnOk;

		show();
	}

	public void showServerCommonError( int aErrorCode, Share.SERVER_CODE aServerError, Action aOnOk=null )
	{
		if( aErrorCode == 0 ) aErrorCode = (int)aServerError;

		StringBuilder builder = new StringBuilder();
		builder.AppendLine( "通信エラーが発生したため" );
		builder.AppendLine( "実行できませんでした。" );
		builder.AppendLine( "通信環境の良いところで再度お試し下さい。" );
		builder.AppendFormat( "エラーコード：{0}", aErrorCode );
		show("通信エラーが発生しました", builder.ToString(), aOnOk );
	}

	public void showShopError( Share.SERVER_CHARGE_CODE aErrorCode ){
		if( aErrorCode == Share.SERVER_CHARGE_CODE.SUCCESS ) return;

		string title = string.Empty;
		StringBuilder builder = new StringBuilder();
		switch( aErrorCode )
		{
		case SERVER_CHARGE_CODE.CHARGE_START_PUARCHASED_AMOUNT_OVER:
			title = "購入金額が限界です";
			builder.Append ( "購入限度額が超こえてしまいます。" );
			break;
		case SERVER_CHARGE_CODE.CHARGE_START_JEWEL_OVER:
			title = "所持数が限界です";
			builder.AppendLine ( "聖霊石の最大所持数を超えてしまうため" );
			builder.Append( "これ以上購入することはできません。" );
			break;
		default:
			showServerCommonError( (int)aErrorCode, SERVER_CODE.OK );
			return;
		}
		show( title, builder.ToString() );
	}

	//-------------------------------------------------------------
	public void showShopError( Share.SERVER_SHOP_CODE aErrorCode ){
		if( aErrorCode == Share.SERVER_SHOP_CODE.SUCCESS ) return;
		
		StringBuilder builder = new StringBuilder();
		switch( aErrorCode )
		{
		case SERVER_SHOP_CODE.BUY_POPULATION_OVER:
		case SERVER_SHOP_CODE.BUY_VS_MEDAL_OVER:
		case SERVER_SHOP_CODE.BUY_GOLD_OVER:
		case SERVER_SHOP_CODE.BUY_STAMINA_OVER:
			Title = "所持数が限界です";
			genStoreOverErrorMsg(aErrorCode,builder);
			break;

		case SERVER_SHOP_CODE.BUY_POPULATION_LACK_JEWEL:
		case SERVER_SHOP_CODE.BUY_VS_MEDAL_LACK_JEWEL:
		case SERVER_SHOP_CODE.BUY_GOLD_LACK_JEWEL:
		case SERVER_SHOP_CODE.BUY_STAMINA_LACK_JEWEL:
		case SERVER_SHOP_CODE.BUY_BOX_LACK_JEWEL:
			Title = "聖霊石が足りません";
			builder.AppendLine(  "購入に必要な聖霊石が不足しています。");
			builder.Append( "先に聖霊石を購入してください。" );
			break;
			
	        case SERVER_SHOP_CODE.BUY_POPULATION_LACK_TICKET:
        	case SERVER_SHOP_CODE.BUY_VS_MEDAL_LACK_TICKET:
			Title = "チケットが足りません";
			builder.AppendLine(  "購入に必要なチケットが不足しています。");
			builder.Append( "チケットを入手してから購入してください。" ); 
			break;
			
		default:
			break;
		}
		show( Title, builder.ToString() );
	}

	public void showShopError( Share.SERVER_SHOP_CODE aErrorCode, Share.ShopStoreFrameData.FRAME_TYPE aFrameType )
	{
		StringBuilder builder = new StringBuilder();
		switch( aErrorCode )
		{
		case SERVER_SHOP_CODE.BUY_BOX_OVER:
			Title = "所持枠は最大です";
			builder.AppendFormat( "{0}の所持枠は最大です。\n", getStoreFrameName(aFrameType) );
			builder.Append( "これ以上拡張することはできません。" );
			break;
		default:
			break;
		}
		
		show( Title, builder.ToString() );
	}

	//----------------------------------------------------------------
	public void genStoreOverErrorMsg( Share.SERVER_SHOP_CODE aErrorCode, StringBuilder aBuilder ){
		string kind = string.Empty;
		switch( aErrorCode )
		{
		case SERVER_SHOP_CODE.BUY_GOLD_OVER:
			kind = "ゴールド";
			aBuilder.AppendFormat( "{0}の最大所持数を超えてしまうため\n", kind );
			break;
		case SERVER_SHOP_CODE.BUY_POPULATION_OVER:
			kind = "人口";
			aBuilder.AppendFormat( "{0}の最大数を超えてしまうため\n", kind );
			break;
		case SERVER_SHOP_CODE.BUY_VS_MEDAL_OVER:
			kind = "VSメダル";
			aBuilder.AppendFormat( "{0}の最大所持数を超えてしまうため\n", kind );
			break;
		case SERVER_SHOP_CODE.BUY_STAMINA_OVER:
			kind = "スタミナ";
			aBuilder.AppendFormat( "{0}の最大数を超えてしまうため\n", kind );
			break;
		}
		aBuilder.Append ( "これ以上購入することはできません。" );
	}

	public string getStoreFrameName( Share.ShopStoreFrameData.FRAME_TYPE aFrameType )
	{
		switch( aFrameType )
		{
		case ShopStoreFrameData.FRAME_TYPE.TROOPS:		return "武将";
		case ShopStoreFrameData.FRAME_TYPE.ITEM:		return "アイテム";
		case ShopStoreFrameData.FRAME_TYPE.GUARDIAN:	return "ガーディアン";
		default:										return string.Empty;
		}
	}

	//----------------------------------------------------------------
	public void showLackGold( string createObjectName, string isByla )
	{
		StringBuilder builder = new StringBuilder();
		builder.AppendFormat( "{0}に必要な\n", createObjectName );
		builder.AppendLine( "ゴールドが不足しているため" );
		builder.Append( isByla );
		show( "ゴールドが足りません", builder.ToString () );
	}

	//----------------------------------------------------------------
	// パーティーコストオーバー用の処理
	//	クローズの有無、チェックボタンの扱いなどが特殊のため、ここですべてを行う
	public void showPartyCostOver( Action aOnOk )
	{
		isCheck = false;
		isDebugCheck = false;			// 今のところ、特殊パーティの時の対処
		onOkCloseDisable	= true;
		StringBuilder builder = new StringBuilder();
		builder.AppendLine( "パーティーコストがオーバーしています。" );
		builder.AppendLine( "上限コスト以下になるように" );
		builder.Append( "武将を編成し直してください。" );
		show("パーティーコストオーバー", builder.ToString(), aOnOk );
	}

	//################################################################
	public override void closing()
	{
		Action a = onOk; onOk = null;
		if( a != null ) a();
	}
	
	//################################################################
	private void Start()
	{
		UIEventListener.Get(_bt.gameObject).onClick += (_)=>{
			if( onOkCloseDisable )
			{
				onOk();
				return;
			}
			hide();
		};
	}

	//----------------------------------------------------------------
	// シーンチェンジをしても、非アクティブの扱いになる静止したアラートにフラグを渡したくない。
	void OnDisable ()
	{
		onOkCloseDisable = false;
		isVisiblePositive = true;
	}

}
