/*
 * Info view for NORMAL raid mode. It adds a teardrop texture and a clear-value label, compensates
 * the mission tag's scale, and caps how the user totals are displayed. Its asset loading first
 * fetches a background bundle and registers it with HackAssetBundle under raidWebUri, then loads
 * six sprites from the raid bundle into two AssetData holders.
 */
using UnityEngine;
using System.Collections;

namespace Gui
{
    public class RaidA_Info : RaidInfo
    {

        //=================================================================
        // メンバ変数
        //=================================================================
        [SerializeField, Header("テクスチャ")]
        UITexture _teardropTexture = null;

        [SerializeField]
        UITexture _teardropBkTexture = null;
        [SerializeField, Header("タイトル（継承による追加項目）")]
        UILabel _clearValueLabel = null;        

        //=================================================================
        // メソッド
        //=================================================================

        public override void setupMissionState()
        {
            base.setupMissionState();

            // RaidAの特殊対応
            // ミッションタグの時点で，非常にサイズが大きくなっているため
            // 親トランスフォームが0.3になっているのを考慮して，スケールをかけ直す
            var inscale = 1.0f / m_missionStateRoot.localScale.x;
            // Scaling by the inverse of the root's x scale cancels the shrink. For example, a root
            // x scale of 0.3 gives 1/0.3 ≈ 3.333, so the net scale is about 1; the same factor is
            // used on all three axes.
            raidMissionState.transform.localScale = new Vector3( inscale, inscale, inscale);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            // The teardrop textures are cleared on their material instances after the base cleanup
            // has run.
            _teardropTexture.materialInstance.SetTexture("_MainTex", null);
            _teardropTexture.materialInstance.SetTexture("_AlphaTex", null);

            _teardropBkTexture.materialInstance.SetTexture("_MainTex", null);
            _teardropBkTexture.materialInstance.SetTexture("_AlphaTex", null);            
        }

        protected override void setUserTotalValue(long value)
        {
            // The overflow mode is reset on every call, so a smaller value shown after a large one
            // returns to free resizing.
            userTotalLabel.overflowMethod = UILabel.Overflow.ResizeFreely;
            // At 1,000 or more the label switches to shrinking; 999 stays freely resized.
            if (1000L <= value)
            {
                userTotalLabel.text = "1,000";
                userTotalLabel.overflowMethod = UILabel.Overflow.ShrinkContent;
            }

            base.setUserTotalValue(value);
        }

        protected override void setUserFirstValue(long value)
        {
            // Zero or negative values show a placeholder instead of a number. This override does
            // not call the base method.
            if (value <= 0)
            {
                firstValueLabel.text = "--";
            }
            else
            {
                // The value is shown in thousandths with three decimals. For example, 12345 gives
                // "12.345" and 5 gives "0.005".
                firstValueLabel.text = (value / 1000.0d).ToString("#0.000");
            }
        }

        override protected IEnumerator loadAssetBundle()
        {
            // The background bundle is fetched first so that it can be registered with
            // HackAssetBundle before the raid bundle at raidWebUri is requested.
            using (var www0 = SharePlus._Sgl.GetAssetBundle(Info._Sgl.GetStringValue("cdn_url") + "content/raid/bosscomp_background_1.unity3d"))
            {
                yield return www0;
                var asset0 = www0.assetBundle;

                // Raid画像取得
                if (HackAssetBundle.Instance != null)
                    HackAssetBundle.Instance.AddPath(raidWebUri, asset0);
                else
                    Debug.LogError("RaidA_Info:: →　HackAssetBundleのインスタンスが取得できなかったかも");

                using (var www = SharePlus._Sgl.GetAssetBundle(raidWebUri))
                {
                    yield return www;

                    var asset1 = www.assetBundle;

                    // Each sprite load is awaited before the next one starts, so all six are
                    // available when the AssetData objects are built.
                    AssetBundleRequest bossRequest = asset1.LoadAsync(BossCommonStr, typeof(Sprite));
                    yield return bossRequest;

                    var raidA_001Request = asset1.LoadAsync(BossAStr, typeof(Sprite));
                    yield return raidA_001Request;

                    var teardropRequest = asset1.LoadAsync(TearDropStr, typeof(Sprite));
                    yield return teardropRequest;

                    var missionStateBkRequst = asset1.LoadAsync(_missionStateBackground, typeof(Sprite));
                    yield return missionStateBkRequst; 

                    var missionStateBarRequest = asset1.LoadAsync(_missionStateBar, typeof(Sprite));
                    yield return missionStateBarRequest;

                    var bossNameRequest = asset1.LoadAsync(_bossNameLabel, typeof(Sprite));
                    yield return bossNameRequest;       

                    // Boss name, boss A, mission-state background, mission-state bar and the
                    // common boss sprite go into one holder; the teardrop sprite gets its own
                    // holder.
                    _assetData = new AssetData();
                    _assetData.mainTexture = bossNameRequest.asset as Sprite;
                    _assetData.altTexture = raidA_001Request.asset as Sprite;
                    _assetData.altTexture2 = missionStateBkRequst.asset as Sprite;
                    _assetData.altTexture3 = missionStateBarRequest.asset as Sprite;
                    _assetData.altTexture4 = bossRequest.asset as Sprite;            

                    _teardropAssetData = new AssetData();    
                    _teardropAssetData.mainTexture = teardropRequest.asset as Sprite;
                }
            }
        }

        //--------------------------------------------------------
        protected override void updateClearValue()
        {
            var maxHp = data.Hp;
            // HP of 1,000,000 or more switches the label to shrinking, and smaller HP resets it to
            // free resizing.
            _clearValueLabel.overflowMethod = UILabel.Overflow.ResizeFreely;
            if (1000000 <= maxHp)
            {
                _clearValueLabel.text = "1,000,000";
                _clearValueLabel.overflowMethod = UILabel.Overflow.ShrinkContent;
            }
            // The group format gives, for example, 2500000 as "2,500,000" and 0 as "0".
            _clearValueLabel.text = maxHp.ToString("#,###0");
         }
        //--------------------------------------------------------
        protected override void missionCompleteTweenUpdate(float val)
        {
            // val is used as a grey level with full alpha. At 1 the tint is white, so colours are
            // unchanged, and at 0.5 the tag, boss texture and clear label are all halved in
            // brightness.
            var col = new Color(val, val, val, 1);
            _missionTagPanel.color = col;
            _bossTexture.color = col;
            _clearValueLabel.color = col;
        }
    }
}
