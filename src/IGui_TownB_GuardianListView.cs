/*
 * Interface for guardian list views: it supplies the sort types and fills the guardian simple
 * views from guardian data for a chosen sort index, and it can be disposed.
 */
using System;
using Share;

// GUI_TownItem_Base 及び GUI_TownB_Base のスクロールビューに表示する守護神のリストビュー用インターフェース  

public interface IGUI_TownB_GuardianListView : IDisposable
{
	Share.SORT_GUARDIAN_TYPE[] sortType{get;}
	void updateUi(int sortIndex, GuardianData[] dataSet, GUI_TownB_GuardianSimpleView[] views);
}
