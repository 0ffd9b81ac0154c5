/*
 * Shows one of two serialized text bodies in an HTML view, switched by a shared side tab strip
 * with one tab per Type_e value. Start, and every later OnEnable, runs refresh. refresh subscribes
 * onSelected to the tab strip, labels the tabs, selects the tab for currentType and shows that
 * body. OnDisable unsubscribes and hides the side panel.
 */
using UnityEngine;

public class GUI_TownB_AgreementCredit : GUI_TownB_Contents
{
    [SerializeField]
    private UILabel titleLabel;

    enum Type_e
    {
        agreement,
        credit,
    }

    [SerializeField]
    private Type_e currentType;
    [SerializeField]
    private kgHtmlView htmlView;

    [SerializeField]
    private string agreement;
    [SerializeField]
    private string credit;

    /// <summary>
    /// Starts true because Unity calls OnEnable before Start on the first activation, so only
    /// enables after the first one refresh here.
    /// </summary>
    bool skipOnEnable = true;

    void Start()
    {
        refresh();
    }

    void OnEnable()
    {
        // start時にも一度refreshが走るので、無駄を省くためにスキップさせる
        if (this.skipOnEnable)
        {
            this.skipOnEnable = false;
            return;
        }
        refresh();
    }

    void OnDisable()
    {
        this._side.tabInfo.onSelected -= onSelected;
        this._side.hide();
    }

    private void showContent(Type_e type)
    {
        switch (type)
        {
            case Type_e.agreement:
                this.htmlView.show(agreement);
                break;

            case Type_e.credit:
                this.htmlView.show(credit);
                break;
        }
    }

    private string type2Jp(Type_e type)
    {
        switch (type)
        {
            case Type_e.agreement:
                return "利用規約";
            case Type_e.credit:
                return "クレジット";
        }
        return null;
    }

    void onSelected(int index)
    {
        // The tab index maps straight to Type_e (0 is agreement, 1 is credit), matching the order
        // of the labels built in refresh.
        showContent((Type_e)index);
    }

    public override void setupLayout(GUI_TownB_ContentsLayout layout, UIPanel panel)
    {
        // Ties the widget's left, right and top edges to the layout's main frame; the bottom
        // anchor is not touched.
        UIWidget widget = base.GetComponent<UIWidget>();
        widget.leftAnchor.target = layout.MainFrame;
        widget.rightAnchor.target = layout.MainFrame;
        widget.topAnchor.target = layout.MainFrame;
    }

    void refresh()
    {
        // This subscription is paired with the removal in OnDisable, so the shared tab calls this
        // panel only while it is enabled, and once.
        this._side.tabInfo.onSelected += onSelected;
        var tabs = new string[]
        {
            type2Jp(Type_e.agreement),
            type2Jp(Type_e.credit),
        };
        _side.tabInfo.setTabText(tabs, (int)currentType);
        _side.tabInfo.show(true);
        _side.tabInfo.setActive((int)currentType);
        onSelected((int)currentType);
    }
}
