/*
 * Interface for troop list views: it supplies the sort types, fills the unit views from troop
 * data, and checks a selected view, returning a title and a message.
 */
using System;
using Share;

// GUI_Troops のスクロールビューに表示する兵士のリストビュー用インターフェース  

public interface IGUI_TownB_TroopsListView : IDisposable
{
	SORT_TYPE[] sortType{get;}
	void updateUi(int sortIndex, TroopsData[] dataSet, GUI_TownB_UnitSimpleView[] views);
	bool checkSelectTroops(GUI_TownB_UnitSimpleView view, out string title, out string msg);
}
