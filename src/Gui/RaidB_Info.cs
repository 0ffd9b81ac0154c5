/*
 * Info view variant that loads only a boss name and common boss sprite, scales its counter to fit
 * the mission panel, and anchors the background to that counter. Its display caps are 10,000,000
 * for the user total and 1,000,000 for the first value.
 */
using System.Collections;
using UnityEngine;

namespace Gui
{
    public class RaidB_Info : RaidInfo
    {

        //=================================================================
        // メソッド
        //=================================================================
        protected override void setUserTotalValue(long value)
        {
            userTotalLabel.overflowMethod = UILabel.Overflow.ResizeFreely;
            // At 10,000,000 or more the label switches to shrinking, while smaller values stay
            // freely resized, before the base method sets the value.
            if (10000000L <= value)
            {
                userTotalLabel.text = "10,000,000";
                userTotalLabel.overflowMethod = UILabel.Overflow.ShrinkContent;
            }

            base.setUserTotalValue(value);
        }

        protected override void setUserFirstValue(long value)
        {
            // 討伐では100万に制限
            if (1000000L <= value)
            {
                // At 1,000,000 or more the label switches to shrinking; below that it stays freely
                // resized.
                firstValueLabel.overflowMethod = UILabel.Overflow.ResizeFreely;
                firstValueLabel.text = "1,000,000";
                firstValueLabel.overflowMethod = UILabel.Overflow.ShrinkContent;
            }
            else
            {
                firstValueLabel.overflowMethod = UILabel.Overflow.ResizeFreely;
            }

            base.setUserFirstValue(value);
        }
        override protected IEnumerator loadAssetBundle()
        {
            using (var www = SharePlus._Sgl.GetAssetBundle(raidWebUri))
            {
                yield return www;

                var asset1 = www.assetBundle;

                AssetBundleRequest bossRequest = asset1.LoadAsync(BossCommonStr, typeof(Sprite));
                yield return bossRequest;

                var bossNameRequest = asset1.LoadAsync(BossNameStr, typeof(Sprite));
                yield return bossNameRequest;

                _assetData = new AssetData();
                _assetData.mainTexture = bossNameRequest.asset as Sprite;
                _assetData.altTexture = bossRequest.asset as Sprite;

                // The bundle is unloaded with false once both sprites have been taken, which keeps
                // the sprites alive.
                asset1.Unload(false);
            }
        }
        protected override void setupCounter()
        {
            // 継ミッションで難易度の最大距離が変わるため，
            // ここでポジションを設定し直す
            base.setupCounter();
            // The counter is resized after the base setup so that it works on the counter's final
            // width.
            adjustConterWidth();
        }
        private void adjustConterWidth()
        {
            var panel = _missionInfo.GetComponent<UIPanel>();
            var widget = (MonoBehaviour)raidCounter;
            var renderer = widget.GetComponent<UIWidget>();

            // The scale factor is the panel width over the counter width. For example, a 600-wide
            // panel and a 400-wide counter give 1.5, applied to the counter's parent on x and y.
            float width = panel.GetWindowSize().x / renderer.width;
            widget.transform.parent.localScale = new Vector3(width, width, 1.0f);

            setAnchor(widget.transform);
       }

        private void setAnchor(Transform target)
        {
            // The background's right, bottom and top edges are pinned to the counter with fixed
            // pixel offsets, so they follow the counter after rescaling.
            _backGround.rightAnchor.target = target;
            _backGround.rightAnchor.Set(1.0f, -24);
            _backGround.bottomAnchor.target = target;
            _backGround.bottomAnchor.Set(0.0f, -56);
            _backGround.topAnchor.target = target;
            _backGround.topAnchor.Set(0.0f, -9);
        }

        /// <summary>
        /// Pushes the boss's maximum HP into the counter as its denominator. This requires
        /// raidCounter to be a RaidCounterB, because the as cast yields null otherwise.
        /// </summary>
        protected override void updateClearValue()
        {
            (raidCounter as RaidCounterB).SetDenominatorForce(data.Hp);
        }

        protected override void missionCompleteTweenUpdate(float val)
        {
            // Only the mission tag panel is dimmed here, with val used as its grey level.
            _missionTagPanel.color = new Color(val, val, val, 1);
        }
    }
}
