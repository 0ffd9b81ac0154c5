using UnityEngine;

namespace Gui
{
    public partial class Raid
    {
        //=================================================================
        // サブクラス
        //=================================================================

        public partial class RankFontInfo
        {
            [SerializeField]
            Color _rankColor = Color.white;
            [SerializeField]
            Color _rankEffectColor = Color.black;
            [SerializeField]
            UILabel.Effect _rankEffectStyle = UILabel.Effect.None;

            // The rank label's colour, outline colour and outline style (RaidInfo.setRank).
            public Color RankColor { get { return _rankColor; } }
            public Color RankEffectColor { get { return _rankEffectColor; } }
            public UILabel.Effect RankEffectStyle { get { return _rankEffectStyle; } }
        }

        //=================================================================
        // メンバ変数
        //=================================================================

        [SerializeField, Header("順位ラベルのフォント情報")]
        RankFontInfo _rankFontFirst = new RankFontInfo();
        [SerializeField]
        RankFontInfo _rankFontSecond = new RankFontInfo();
        [SerializeField]
        RankFontInfo _rankFontThird = new RankFontInfo();
        [SerializeField]
        RankFontInfo _rankFontHigh = new RankFontInfo();
        [SerializeField]
        RankFontInfo _rankFontMiddle = new RankFontInfo();
        [SerializeField]
        RankFontInfo _rankFontLow = new RankFontInfo();

        #region properies
        //--------------------------------------------------------
        // The user's rank label looks: 1st, 2nd, 3rd, 4th-10th, 11th-100th (and no rank), below 100th.
        public RankFontInfo RankFont_First { get { return _rankFontFirst; } }
        public RankFontInfo RankFont_Second { get { return _rankFontSecond; } }
        public RankFontInfo RankFont_Third { get { return _rankFontThird; } }
        public RankFontInfo RankFont_High { get { return _rankFontHigh; } }
        public RankFontInfo RankFont_Middle { get { return _rankFontMiddle; } }
        public RankFontInfo RankFont_Low { get { return _rankFontLow; } }
        //--------------------------------------------------------
        /// <summary>
        /// The raid shown is the A raid boss mission (RAID_MODE.NORMAL, shown by RaidA_Info).
        /// </summary>
        public bool isARaidBossMission
        {
            get { return _raidInfoData != null && _raidInfoData.RaidMode == Share.RAID_MODE.NORMAL; }
        }
        //--------------------------------------------------------
        /// <summary>
        /// True once the boss material download that Awake starts has ended; Home waits on it
        /// before it fades the raid screen in.
        /// </summary>
        public bool initializeComplete { get; private set; }
        #endregion

        #region private method
        //--------------------------------------------------------
        /// <summary>
        /// Puts the mask textures of the downloaded bundle on the mask atlas's material (OnDestroy
        /// takes them off again): the texture whose name ends in "_alpha" is the alpha texture,
        /// the other the main texture. The download has ended with this call, with or without a bundle.
        /// </summary>
        void setupMaterial(AssetBundle bundle)
        {
            initializeComplete = true;
            if (bundle == null)
            {
                return;
            }
            foreach (var texture in bundle.LoadAll(typeof(Texture2D)))
            {
                var name = texture.name.EndsWith("_alpha") ? "_AlphaTex" : "_MainTex";
                _maskAtlas.spriteMaterial.SetTexture(name, (Texture2D)texture);
            }
        }
        #endregion
    }
}
