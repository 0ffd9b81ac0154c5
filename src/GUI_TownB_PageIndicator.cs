/*
 * Shows a row of page dots on a UIGrid and tracks the current page, numbered from 1. setup
 * rebuilds the dots from dotPrefab when the count changes and then selects a page. The
 * currentIndex setter clamps the value, swaps which dot shows the active sprite and raises
 * updatePageEvt with the old and new page. Dot clicks reach onClick as 1-based page numbers. An
 * index of 0 stands for no selection and clears every dot.
 */
using UnityEngine;
using evrovel.unity;

public class GUI_TownB_PageIndicator : MonoBehaviour
{
    /// <summary>
    /// Pairs a dot's button with its sprite; isActive is stored only as the sprite name,
    /// ToggleMark_02 for active and ToggleMark_01 otherwise.
    /// </summary>
    [System.Serializable]
    private class Indicator
    {
        public UIButton _button;
        public UISprite _sprite;

        public Indicator(GameObject _baseObject)
        {
            _button = _baseObject.GetComponent<UIButton>();
            _sprite = _baseObject.transform.findComponentInChildren<UISprite>( false );
        }

        public bool isActive
        {
            set
            {
                _sprite.spriteName = value ? "ToggleMark_02" : "ToggleMark_01";
            }
            get
            {
                return _sprite.spriteName == "ToggleMark_02";
            }
        }

        public int depth
        {
            set
            {
                _sprite.depth = value;
            }
            get
            {
                return _sprite.depth;
            }
        }
    }

    [SerializeField]
    private UIButton dotPrefab;
    [SerializeField]
    private int _currentIndex = 0;
    [SerializeField]
    private int _length = 3;
    [SerializeField]
    private int _depth = 20;
    [SerializeField]
    private bool _invert = false;
    [SerializeField]
    private Indicator[] mIndicator;

    /// <summary>
    /// Filled lazily by mContent from this GameObject's UIGrid.
    /// </summary>
    private UIGrid mGrid = null;

    /// ページがクリックされた際のデリゲート.
    public event System.Action<int> onClick = (int _page) => { };

    ///ページが変更された際のデリゲート.
    public event System.Action<int, int> updatePageEvt = ( int _olderpage , int _newpage  ) => {} ;

    /// <summary>
    /// GUIコンテンツ.
    /// </summary>
    public UIGrid mContent
    {
        get
        {
            if( mGrid == null ) {
                mGrid = this.GetComponent<UIGrid>();
            }
            return mGrid;
        }
    }
    //現在のインデックス.
    public int currentIndex
    {
        set
        {
            // Clamped to 1.._length, so e.g. 7 with five pages becomes 5; setting the current
            // value again does nothing and raises no event.
            value = Mathf.Clamp( value, 1, _length );

            if( _currentIndex == value ) {
                return;
            }

            // The old dot is cleared before the new one is lit; when the old index is 0,
            // activePageSprite clears all dots.
            activePageSprite(_currentIndex,false);
            activePageSprite(value, true);

            int _oldIndex = _currentIndex;
            _currentIndex = value;
            // Raised only after _currentIndex holds the new value.
            updatePageEvt.Invoke(_oldIndex, _currentIndex);
        }
        get
		{
            return _currentIndex;
        }
    }

    /// <summary>
    /// ページ数.
    /// </summary>
    public int length
    {
        get { return _length; }
    }
		
    void Start()
    {
        if (mIndicator != null)
		{
            for (int i = 0; i < mIndicator.Length; i++)
			{
                // A per-iteration copy, so each delegate reports its own page rather than the
                // loop's final value; only indicators present when Start runs are wired here.
                int index = i;
                mIndicator[i]._button.onClick.Add(new EventDelegate(() => onClick.Invoke(index + 1)));
            }
        }
    }

    /// <summary>
    ///ページの設定.
    /// </summary>
    /// <param name="_setup">ページ数</param>
    public void setup( int _setup , int _index = 1 )
	{
        // Same dot count: the existing dots are kept and only the selection is reset; zeroing
        // _currentIndex first forces the setter to run even when _index equals the old page, so
        // updatePageEvt fires.
        if( _setup == mIndicator.Length ) {
            _currentIndex = 0;
            currentIndex = _index;
            return;
        }

        // Otherwise all children of the grid are destroyed and new dots are created.
        destroyIndicator();
        _length = _setup;

        mIndicator = new Indicator[_setup];
        for (int i = 0; i < _setup; i++)
		{
            GameObject prefab = dotPrefab.gameObject;
            GameObject btGo = NGUITools.AddChild(mContent.gameObject, prefab);

            string name = "Page" + (i + 1).ToString("D2");
            // With _invert, a descending prefix reverses the names' alphabetical order, e.g. three
            // pages give r3_Page01, r2_Page02, r1_Page03.
            if (_invert) name = "r" + (_setup - i)  + "_" + name;
            btGo.name = name;

            Indicator indicator = new Indicator(btGo);
            indicator.depth = _depth;
            mIndicator[i] = indicator;
        }

        // E.g. setup(4, 2): _currentIndex 0 clears all dots, dot 2 lights up, and updatePageEvt
        // gets (0, 2).
        _currentIndex = 0;
        currentIndex = _index;

        mContent.Reposition();
    }

    public void destroyIndicator()
    {
        Utils.DestroyAllChildren( mContent, true );
        // Leaves an empty array rather than null, so later loops and length checks on mIndicator
        // still run.
        mIndicator = new Indicator[0];
    }

    /// <summary>
    /// インジケータの色の変更.
    /// </summary>
    /// <param name="_index">要素番号 1 ～ ページ数.</param>
    /// <param name="_active">true = highlight.</param>
    private void activePageSprite(int _index, bool _active)
    {

        // Index 0 means no current page, so every dot is switched off regardless of _active.
        if (_index == 0)
        {
                foreach (Indicator sprite in mIndicator)
                {
                    sprite.isActive = false;
                }

            return;
            
        }
        // Indices outside 1.._length or beyond the created dots are ignored; otherwise the 1-based
        // index maps to mIndicator[_index - 1].
        if( _index < 1 || _index > _length || _index > mIndicator.Length ) {
            return;
        }

        mIndicator[_index - 1].isActive = _active;
    }
}
