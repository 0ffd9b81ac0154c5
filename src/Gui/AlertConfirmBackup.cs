/*
 * Backup confirmation alert: show sets the title, keeps a callback and opens an 820 by 615 window.
 * Cancel calls the callback with true and leaves the window open, while next calls it with false
 * and then hides.
 */
using UnityEngine;
using System;

namespace Gui
{
	[GUI_TownB_AlertAttribute("GUI/Alert/ConfirmBackup")]
	public class AlertConfirmBackup : GUI_TownB_AlertContentBase
	{
		public const int	W		= 820;
		public const int	H		= 615;
		
		[SerializeField]
		private UILabel		_lblMessage;
		[SerializeField]
		private UIButton	_btCancel;
		[SerializeField]
		private UIButton	_btNext;

		/// <summary>
		/// Null until show is called, so both click handlers check it before invoking it.
		/// </summary>
		Action<bool>		_onClosing;

		//------------------------------------------
		public void show( Action<bool> onClosing )
		{
			Title		= "データバックアップの確認";
			_onClosing	= onClosing;
			base.show( W, H );
		}

		//################################################################
		// Private/Protected Methods
		//################################################################
		//----------------------------------------------------------------
		void Awake()
		{
			observeEvt();
		}

		//----------------------------------------------------------------
		void setAnchor( UIWidget widget, Transform target )
		{
			widget.leftAnchor.target	= target;
			widget.rightAnchor.target	= target;
			widget.bottomAnchor.target	= target;
			widget.topAnchor.target		= target;
		}
		
		//----------------------------------------------------------------
		void observeEvt()
		{
			UIEventListener.Get( _btCancel.gameObject ).onClick += (_)=>{
				if( _onClosing != null ) _onClosing( true );
			};
			UIEventListener.Get( _btNext.gameObject ).onClick += (_)=>{
				if( _onClosing != null ) _onClosing( false );
				// The window is hidden only after the callback returns; cancel has no hide, so
				// closing on cancel is left to the callback.
				hide();
			};
		}
	}
}
