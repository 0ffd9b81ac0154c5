// GUI_TownB_Shop のスクロールビューに表示する交換所のリストビュー用インターフェース  

using System;
using Share;

public interface IGUI_TownB_ShopList {
	/// <summary>
	/// 交換所画面用アイテムテーブル
	/// <para>表示中のショップアイテムの情報</para>
	/// </summary>
	ShopItemData[] shopItemTable {get;}
	
	// データベースからパラメーターを読み込む
	void refreshParameter();

	// パラメーターテーブルの破棄
	void unload();

	/// <summary>
	/// UI更新のメソッド
	/// </summary>
	void updateUi(int startIndex, GUI_TownB_ShopItemData[] views);
	
	/// <summary>
	/// ショップアイテムが選択されたときのイベント
	/// </summary>
	/// <param name="index">Index.</param>
	void selectedItem(int index, Action buyCallback);
}
