/*
 * Fills guardian list cells from guardian data, one cell per data entry, and holds the default
 * order of sort keys. Subclasses can override updateUi and Dispose.
 */
using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// Town b guardian list view.
/// </summary>
public class GUI_TownB_GuardianListView : IDisposable, IGUI_TownB_GuardianListView
{
    private Share.SORT_GUARDIAN_TYPE[] m_sortType;
    public Share.SORT_GUARDIAN_TYPE[] sortType { get { return m_sortType; } private set {m_sortType = value;} }

	public GUI_TownB_GuardianListView()
    {
        // Six sort keys, in the order they are offered.
        this.sortType = new Share.SORT_GUARDIAN_TYPE[] 
        {
            Share.SORT_GUARDIAN_TYPE.ELEMENT
            ,Share.SORT_GUARDIAN_TYPE.TYPE
            ,Share.SORT_GUARDIAN_TYPE.HP
            ,Share.SORT_GUARDIAN_TYPE.ATTACK
            ,Share.SORT_GUARDIAN_TYPE.SPEED
            ,Share.SORT_GUARDIAN_TYPE.AVAILABILITY
        };
						
	}

    public virtual void updateUi(int pageNo, Share.GuardianData[] datas, GUI_TownB_GuardianSimpleView[] cells)
    {
        // Only as many cells as there are data entries are filled (or the reverse); any extra
        // cells keep their old content.
        int length = Mathf.Min(datas.Length, cells.Length);
        for (int i = 0; i < length; ++i)
        {
            var cell = cells[i];
            var data = datas[i];

            cell.setDataFromGuardianData(data);

            cell.isNewFlag = ShareFlagDB.Instance.IsNewGuardianData(data.UID);

            // 外から切り替えられる設定にする。
            if (this.GetType() != typeof(GUI_TownB_SelectSellGuardianListView))
            {
                cell.selectNum = data.Param.skillLv ; 
            }

        }
    }

    #region IDisposable

    public virtual void Dispose()
    {
    }

    #endregion
}
