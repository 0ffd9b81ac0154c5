/*
 * Interface for item list views: tabs given as string and int pairs, a fixed item width and
 * height, loading from and unloading the database, showing a tab in a ring scroll view, and
 * filling the views from a start index.
 */
using evrovel;
using UnityEngine;
using Share;

// GUI_TownItem_Base 及び GUI_TownB_Base のスクロールビューに表示する各要素情報のリストビュー  

public interface IGUI_TownB_ItemListView
{
	Pair<string, int>[] tabs{get;}
	float itemWidth{get;}
	float itemHeight{get;}
	void loadFromDB();
	void unload();
	void showList(int tabIndex, kgRingScrollView ringScrollView);
	void updateUi(int tabIndex, int startIndex, GUI_TownB_ItemSimpleView[] views);
	object[] cachedObjects{get;}
}
