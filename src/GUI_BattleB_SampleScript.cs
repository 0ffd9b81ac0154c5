/*
 * Drives a sample battle screen: once the troop icon atlas is ready, it points the shared troop
 * and skill databases at the serialized data object and places randomly picked troops into the
 * battle slots. Awake binds the callback lists of the battle properties object to local handlers;
 * many handlers only log, while others toggle pause, switch layout modes, start tactic or skill
 * animations, or set protection values. Update spins a root object, keeps optional info views at a
 * world position, and fades the player troop in, plus the enemy troop in the six-slot layout.
 * Helpers build a sample battle result from fixed and random values.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

public class GUI_BattleB_SampleScript : MonoBehaviour
{
    /// <summary>
    /// Shared generator used only by RandomEnumValue, separate from the UnityEngine.Random calls
    /// that pick troops and build level-up texts.
    /// </summary>
    private static readonly System.Random _random = new System.Random();
    #region SerializeField

    /// <summary>
    /// Read only in OnValidate: true pins the frame rate to 30, false returns it to the platform
    /// default of -1.
    /// </summary>
    [SerializeField] bool _enableFrameRateSetting;
    [SerializeField] GUI_BattleB_Properties _battleProperties;
    [SerializeField] Transform _rootObject;
    [SerializeField] Transform _rotationObject;
    /// <summary>
    /// Set true by each of the four banner-completion callbacks: battle start, next, boss and final
    /// battle.
    /// </summary>
    [SerializeField] bool _goToResult;
    /// <summary>
    /// Chooses the layout in Start: true gives six slots with slot 5 as the enemy, false gives five
    /// slots and no enemy.
    /// </summary>
    [SerializeField] bool _leftTop;
    /// <summary>
    /// Source of every troop used here; Start indexes entries 11 to 19 and
    /// CreateSampleResultSetData entries 11 to 20, so dataArray needs at least 21 elements.
    /// </summary>
    [SerializeField] ShareDummyData _myData;

    #endregion //SerializeField

    #region private members

    /// <summary>
    /// Slot 0 of the laid-out troops; Update raises its appeared value until it reaches 1.
    /// </summary>
    GUI_BattleB_UnitSlot _myTroop;
    /// <summary>
    /// Slot 5, assigned only in the six-slot layout; Update reads it only when troopsSetData has
    /// six entries.
    /// </summary>
    GUI_BattleB_UnitSlot _enemyTroop;
    GUI_BattleB_HPGauge _hpGage;
    GUI_BattleB_BulletIcon _bulletIcon;

    /// <summary>
    /// Entries passed to SetTroopsData; Update uses its length to decide whether an enemy slot
    /// exists.
    /// </summary>
    GUI_BattleB_Properties.TroopsSetData[] troopsSetData;
    /// <summary>
    /// Slots returned by SetTroopsData; indexed by selectedSkillIndex after a skill cut-in and by 0
    /// for the sample result's versus point.
    /// </summary>
    GUI_BattleB_UnitSlot[] troopsSlot;
    /// <summary>
    /// When non-null, Update moves each of these three views to _rotationObject's position every
    /// frame.
    /// </summary>
    GUI_BattleB_ScoutParamView _scoutParamView;
    GUI_BattleB_PreviewProtectionInfo _previewProtectionInfo;
    GUI_BattleB_PreviewWallInfo _previewWallInfo;
	
    /// <summary>ドロップアイテムリスト</summary>
    List<GUI_BattleB_DropItem> dropItemList;

    bool loopDropItem = true;

    #endregion //private members

    #region MonoBehaviour functions
    /// <summary>
    /// Runs before Start: applies battle volume when a SoundPlayer exists, forces 30 fps and
    /// registers handlers; EventDelegate.Set replaces each list's contents with the single handler
    /// given.
    /// </summary>
    void Awake()
    {
        if( SoundPlayer.instance != null ){
            SoundPlayer.instance.Init( SoundPlayer.VOLUME_TYPE.BATTLE );
        }

        Application.targetFrameRate = 30;
        dropItemList = new List<GUI_BattleB_DropItem>();

        EventDelegate.Set(_battleProperties.onClickNextSearchButton, OnClickAcceptNextSearch);
        EventDelegate.Set(_battleProperties.onClickScoutButton, OnClickScoutButton);
        EventDelegate.Set(_battleProperties.onClickBattleCancelButton, OnClickBattleCancelButton);
        EventDelegate.Set(_battleProperties.onClickPause, OnClickPauseButton);
        EventDelegate.Set(_battleProperties.onClickResumeButton, OnClickResumeButton);
        EventDelegate.Set(_battleProperties.onClickEscapeButton, OnClickEscapeButton);
        EventDelegate.Set(_battleProperties.onClickContinueButton, OnClickContinueButton);
        EventDelegate.Set(_battleProperties.onClickGiveupButton, OnClickGiveupButton);
        EventDelegate.Set(_battleProperties.onSelectUnitSlot, OnValueChangeSelectedUnitIndex);
        EventDelegate.Set(_battleProperties.onClickSkillButton, OnClickSkillButton);
        EventDelegate.Set(_battleProperties.onCompleteAnimBattleStart, OnCompleteBattleStart);
        EventDelegate.Set(_battleProperties.onCompleteAnimNextBattle, OnCompleteNextBattle);
        EventDelegate.Set(_battleProperties.onCompleteAnimBossBattle, OnCompleteBossBattle);
        EventDelegate.Set(_battleProperties.onCompleteAnimFinalBattle, OnCompleteFinalBattle);
        EventDelegate.Set(_battleProperties.onCompleteAnimSkillCutIn, OnCompleteSkillCutIn);
        EventDelegate.Set(_battleProperties.onCompleteAnimWinLose, OnCompleteWinLoseAnimation);
        EventDelegate.Set(_battleProperties.onClickRegisteredFriendOKButton, OnClickRegisteredFriendOKButton);
        EventDelegate.Set(_battleProperties.onClickRegisterFriend, OnClickRegisterFriendAcceptButton);
        EventDelegate.Set(_battleProperties.onClickCancelRegisterFriend, OnClickRegisterFriendCancelButton);
        EventDelegate.Set(_battleProperties.resultEndCallback, OnCompleteResult);
        EventDelegate.Set(_battleProperties.onClickPartyChange, OnClickPartyChangeButton);
        EventDelegate.Set(_battleProperties.onClickAllTacticsButton, OnClickTacticsAllButton);
        EventDelegate.Set(_battleProperties.onClickSearchScoutButton, OnClickTacticsScoutButton);
        EventDelegate.Set(_battleProperties.onClickSearchPowerUpButton, OnClickTacticsPowerUpButton);
        EventDelegate.Set(_battleProperties.onClickSearchSpChargeButton, OnClickTacticsSPChargeButton);
        EventDelegate.Set(_battleProperties.onClickScoutFirstLine, OnClickScoutFirstLine);
        EventDelegate.Set(_battleProperties.onClickScoutSecondLine, OnClickScoutSecondLine);
        EventDelegate.Set(_battleProperties.onClickScoutLastLine, OnClickScoutLastLine);
        EventDelegate.Set(_battleProperties.onClickScoutCompleteButton, OnClickScoutCompleteButton);
        
        EventDelegate.Set(_battleProperties.onClickPreviewWallButton, OnClickPreviewWallButton);
        EventDelegate.Set(_battleProperties.onClickPreviewPowerUpButton, OnClickPreviewPowerUpButton);
        EventDelegate.Set(_battleProperties.onClickPreviewSPChargeButton, OnClickPreviewSPChargeButton);
        EventDelegate.Set(_battleProperties.onClickPreviewEndButton, OnClickPreviewEndButton);
        EventDelegate.Set(_battleProperties.onClickPreviewScoutCompleteButton, OnClickPreviewScoutCompleteButton);
        // Resume and retire in the preview end dialog share one handler, so both just clear the
        // pause flag.
        EventDelegate.Set(_battleProperties.onClickPreviewResumeButton, OnClickPreviewEndCancelButton);
        EventDelegate.Set(_battleProperties.onClickPreviewRetireButton, OnClickPreviewEndCancelButton);
        EventDelegate.Set(_battleProperties.onClickAcceptNextSearch, OnClickAcceptNextSearch);
        EventDelegate.Set(_battleProperties.onClickPvpEscapeButton, onClickAcceptEscapePvP);
    }

    IEnumerator Start()
    {
        // Polls once per frame until the atlas reports its texture ready; Update checks the same
        // flag and does nothing until then.
        while (!Gui.SingletonBase<GUI_TroopsIconAtlasMgr>.Instance.isTextureReady)
        {
            yield return 0;
        }

        // Both shared databases take the same serialized object, so troop and skill lookups read
        // from _myData.
        ShareTroopsDB.Instance.dummyData = _myData;
        ShareSkillDB.Instance.skillData = _myData;

        // Random.Range with int bounds excludes the max, so each of the six picks is one of
        // entries 11 to 19, and repeats are possible.
        var randomTroops = new Share.TroopsData[]{
            _myData.dataArray[ UnityEngine.Random.Range( 11, 20 ) ],
            _myData.dataArray[ UnityEngine.Random.Range( 11, 20 ) ],
            _myData.dataArray[ UnityEngine.Random.Range( 11, 20 ) ],
            _myData.dataArray[ UnityEngine.Random.Range( 11, 20 ) ],
            _myData.dataArray[ UnityEngine.Random.Range( 11, 20 ) ],
            _myData.dataArray[ UnityEngine.Random.Range( 11, 20 ) ],
        };
        troopsSetData = new GUI_BattleB_Properties.TroopsSetData[ 1 ];

        // Six-entry layout: entry 3 has null troop data and entry 5 reuses randomTroops[0], so the
        // enemy shows the same troop as slot 0.
        if( _leftTop ){
            troopsSetData = new GUI_BattleB_Properties.TroopsSetData[] {
                new GUI_BattleB_Properties.TroopsSetData( randomTroops[ 0 ], Share.SKILL_STATUS_ICON_TYPE.NONE ),
                new GUI_BattleB_Properties.TroopsSetData( randomTroops[ 1 ], Share.SKILL_STATUS_ICON_TYPE.NONE ),
                new GUI_BattleB_Properties.TroopsSetData( randomTroops[ 2 ], Share.SKILL_STATUS_ICON_TYPE.NONE ),
                new GUI_BattleB_Properties.TroopsSetData( null, Share.SKILL_STATUS_ICON_TYPE.NONE ),
                new GUI_BattleB_Properties.TroopsSetData( randomTroops[ 4 ], Share.SKILL_STATUS_ICON_TYPE.NONE ),
                new GUI_BattleB_Properties.TroopsSetData( randomTroops[ 0 ], Share.SKILL_STATUS_ICON_TYPE.NONE )
            };
            // SetTroopsData returns the slot objects; index 0 becomes the player's troop and index
            // 5 the enemy.
            troopsSlot = _battleProperties.SetTroopsData( troopsSetData, false );
            _myTroop = troopsSlot[ 0 ];
            _enemyTroop = troopsSlot[ 5 ];

            // Zeroing appeared lets Update fade both troops in from nothing, taking about two
            // seconds at 0.5 per second.
            _myTroop.appeared = 0;
            _enemyTroop.appeared = 0;
        }else{
            // Five-entry layout with no enemy slot; _enemyTroop stays unassigned.
            troopsSetData = new GUI_BattleB_Properties.TroopsSetData[] {
                new GUI_BattleB_Properties.TroopsSetData( randomTroops[ 0 ], Share.SKILL_STATUS_ICON_TYPE.NONE ),
                new GUI_BattleB_Properties.TroopsSetData( randomTroops[ 1 ], Share.SKILL_STATUS_ICON_TYPE.NONE ),
                new GUI_BattleB_Properties.TroopsSetData( randomTroops[ 2 ], Share.SKILL_STATUS_ICON_TYPE.NONE ),
                new GUI_BattleB_Properties.TroopsSetData( randomTroops[ 3 ], Share.SKILL_STATUS_ICON_TYPE.NONE ),
                new GUI_BattleB_Properties.TroopsSetData( randomTroops[ 4 ], Share.SKILL_STATUS_ICON_TYPE.NONE ),
            };
            troopsSlot = _battleProperties.SetTroopsData( troopsSetData, false );
            _myTroop = troopsSlot[ 0 ];
            
            _myTroop.appeared = 0;
        }
        _battleProperties._wallProtection = 0.1f;
    }

    /// <summary>
    /// Update
    /// </summary>
    void Update()
    {
        // アトラスが出来てからの起動チェックを行うから
        if (!Gui.SingletonBase<GUI_TroopsIconAtlasMgr>.Instance.isTextureReady)
        {
            return;
        }

        // Spins the root 20 degrees per second about its local up axis, independent of frame rate.
        _rootObject.Rotate(Vector3.up * Time.deltaTime * 20);

        // Each view follows _rotationObject, which moves with the rotating root if it is parented
        // under it.
        if (_scoutParamView != null)
        {
            _scoutParamView.worldPosition = _rotationObject.position;
        }

        if (_previewProtectionInfo != null)
        {
            _previewProtectionInfo.worldPosition = _rotationObject.position;
        }

        if (_previewWallInfo != null)
        {
            _previewWallInfo.worldPosition = _rotationObject.position;
        }

        // appeared grows by 0.5 per second, so from 0 it passes 1 after about two seconds; the
        // last step can overshoot, e.g. 0.99 + 0.5 × 0.033 ≈ 1.007 at 30 fps. isAppeared is set on
        // the next frame that finds it at or above 1, which stops the ramp.
        if ((_myTroop != null && !_myTroop.isAppeared))
        {
            if (_myTroop.appeared < 1f)
            {
                _myTroop.appeared += Time.deltaTime * 0.5f;
            }
            else
            {
                _myTroop.isAppeared = true;
            }
        }
        // 中ボス以上
        if( troopsSetData.Length < 6 ){
            // Five-slot layout: no enemy slot was assigned, so the enemy fade-in below is skipped.
            return;
        }

        // Same 0.5-per-second ramp as the player troop, applied to slot 5.
        if (!_enemyTroop.isAppeared)
        {
            if (_enemyTroop.appeared < 1f)
            {
                _enemyTroop.appeared += Time.deltaTime * 0.5f;
            }
            else
            {
                _enemyTroop.isAppeared = true;
            }
        }
    }
    #endregion //MonoBehaviour functions

    #region onclick callbacks
    public void OnClickNextSearchButton()
    {
        Debug.Log("OnClickNextSearchButton");
        _battleProperties.ShowNextSearchWidnow();
    }

    public void OnClickScoutButton()
    {
        Debug.Log("OnClickScoutButton");
    }

    /// <summary>
    /// Cancel opens the PvP escape window; its accept button is bound to onClickAcceptEscapePvP.
    /// </summary>
    public void OnClickBattleCancelButton()
    {
        Debug.Log("OnClickBattleCancelButton");
        _battleProperties.ShowEscapePvPWindow();
    }

    /// <summary>
    /// Toggles pause; the log prints the value about to be set, then the flag is flipped.
    /// </summary>
    public void OnClickPauseButton()
    {
        Debug.Log("OnClickPauseButton : " + !_battleProperties.isPause);
        _battleProperties.isPause = !_battleProperties.isPause;
    }

    public void OnClickResumeButton()
    {
        Debug.Log("OnClickResumeButton");
        // Only clears pause, unlike the pause button, which toggles it.
        _battleProperties.isPause = false;
    }

    public void OnClickEscapeButton()
    {
        Debug.Log("OnClickEscapeButton");
    }

    public void OnClickContinueButton()
    {
        Debug.Log("OnClickContinueButton");
    }

    public void OnClickGiveupButton()
    {
        Debug.Log("OnClickGiveupButton");
    }

    /// <summary>
    /// Reads the selected skill index once; index 0 gets the player-labelled caption and any other
    /// index the friend-labelled one, and both go to StartSkillAnimation.
    /// </summary>
    public void OnClickSkillButton()
    {
        Debug.Log("OnClickSkillButton | index to " + _battleProperties.selectedSkillIndex);
        int selectIndex = _battleProperties.selectedSkillIndex;
        string skiilName = selectIndex == 0 ? "プレイヤーの必殺技！" : "フレンドの必殺技！";
        _battleProperties.StartSkillAnimation(selectIndex, skiilName);
    }

    public void OnCompleteBattleStart()
    {
        _goToResult = true;
        Debug.Log("OnCompleteBattleStart");
    }

    public void OnCompleteNextBattle()
    {
        _goToResult = true;
        Debug.Log("OnCompleteNextBattle");
    }

    public void OnCompleteBossBattle()
    {
        _goToResult = true;
        Debug.Log("OnCompleteBossBattle");
    }

    public void OnCompleteFinalBattle()
    {
        _goToResult = true;
        Debug.Log("OnCompleteFinalBattle");
    }

    /// <summary>
    /// Marks the slot at the selected skill index as not appeared; if that slot is _myTroop (index
    /// 0), or _enemyTroop (index 5) in the six-slot layout, Update fades it back in over about two
    /// seconds.
    /// </summary>
    public void OnCompleteSkillCutIn()
    {
        Debug.Log("OnCompleteSkillCutIn");
        troopsSlot[_battleProperties.selectedSkillIndex].appeared = 0;
        troopsSlot[_battleProperties.selectedSkillIndex].isAppeared = false;
    }

    public void OnCompleteWinLoseAnimation()
    {
        Debug.Log("OnCompleteWinLoseAnimation");
    }

    /// <summary>
    /// Maps the battle start slot index to a sample protection value, e.g. slot 2 gives 0.6;
    /// indices outside 0 to 5 leave the previous value unchanged.
    /// </summary>
    public void OnValueChangeSelectedUnitIndex()
    {
        switch (_battleProperties.BattleStartSlotIndex)
        {
                case 0:
                    _battleProperties._selectedUnitProtection = 0.05f;
                    break;
                case 1:
                    _battleProperties._selectedUnitProtection = 0.3f;
                    break;
                case 2:
                    _battleProperties._selectedUnitProtection = 0.6f;
                    break;
                case 3:
                    _battleProperties._selectedUnitProtection = 0.4f;
                    break;
                case 4:
                    _battleProperties._selectedUnitProtection = 0.1f;
                    break;
                case 5:
                    _battleProperties._selectedUnitProtection = 0.8f;
                    break;
        }
    }

    public void OnClickRegisteredFriendOKButton()
    {
        Debug.Log("OnClickRegisteredFriendOKButton");
        _battleProperties.HideRegisteredFriendWindow();
    }

    /// <summary>
    /// Accept and cancel both just close the register-friend window here.
    /// </summary>
    public void OnClickRegisterFriendAcceptButton()
    {
        Debug.Log("OnClickRegisterFriendAcceptButton");
        _battleProperties.HideRegisterFriendWindow();
    }

    public void OnClickRegisterFriendCancelButton()
    {
        Debug.Log("OnClickRegisterFriendCancelButton");
        _battleProperties.HideRegisterFriendWindow();
    }

    public void OnCompleteResult()
    {
        Debug.Log("OnCompleteResult");
    }

    public void OnClickPartyChangeButton()
    {
        Debug.Log("パーティ変更押下");
    }

    /// <summary>
    /// All-at-once tactics: sets its sample flag, starts the combined tactics caption and switches
    /// to the PvP scout layout.
    /// </summary>
    public void OnClickTacticsAllButton()
    {
        Debug.Log("まとめて発動-確認押下");
        _battleProperties._isTacticsAllSample = true;
        _battleProperties.StartTacticsAnimation("自軍強化＋SPチャージ");
        _battleProperties.layoutMode = GUI_BattleB_Properties.LAYOUT_MODE.PvP_SCOUT;
    }

    /// <summary>
    /// Scout tactic sets its flag and goes straight to the PvP scout layout without an animation;
    /// OnClickScoutCompleteButton later moves it on to PvP ready.
    /// </summary>
    public void OnClickTacticsScoutButton()
    {
        Debug.Log("偵察-確認押下");
        _battleProperties._isTacticsScoutSample = true;
        _battleProperties.layoutMode = GUI_BattleB_Properties.LAYOUT_MODE.PvP_SCOUT;
    }

    /// <summary>
    /// Power-up and SP charge tactics play their caption but leave the layout unchanged.
    /// </summary>
    public void OnClickTacticsPowerUpButton()
    {
        Debug.Log("自軍強化-確認押下");
        _battleProperties._isTacticsPowerUpSample = true;
        _battleProperties.StartTacticsAnimation("自軍強化");
    }

    public void OnClickTacticsSPChargeButton()
    {
        Debug.Log("SPチャージ-確認押下");
        _battleProperties._isTacticsSPChargeSample = true;
        _battleProperties.StartTacticsAnimation("SPチャージ");
    }

    public void OnClickScoutFirstLine()
    {
        Debug.Log("ライン１押下");
    }

    public void OnClickScoutSecondLine()
    {
        Debug.Log("ライン２押下");
    }

    public void OnClickScoutLastLine()
    {
        Debug.Log("最終ライン押下");
    }

    public void OnClickScoutCompleteButton()
    {
        Debug.Log("偵察、確認完了ボタン押下");
        _battleProperties.layoutMode = GUI_BattleB_Properties.LAYOUT_MODE.PvP_READY;
    }

    /// <summary>
    /// The preview flow mirrors the PvP one: the wall check enters PREVIEW_SCOUT and
    /// OnClickPreviewScoutCompleteButton moves on to PREVIEW_READY.
    /// </summary>
    public void OnClickPreviewWallButton()
    {
        Debug.Log("城壁確認押下");
        _battleProperties.layoutMode = GUI_BattleB_Properties.LAYOUT_MODE.PREVIEW_SCOUT;
    }

    public void OnClickPreviewPowerUpButton()
    {
        Debug.Log("軍略テスト自軍強化押下");
        _battleProperties.StartTacticsAnimation("自軍強化");
    }

    public void OnClickPreviewSPChargeButton()
    {
        Debug.Log("軍略テストSPチャージ押下");
        _battleProperties.StartTacticsAnimation("SPチャージ");
    }

    public void OnClickPreviewEndButton()
    {
        Debug.Log("プレビューをやめる押下");
    }

    public void OnClickPreviewScoutCompleteButton()
    {
        Debug.Log("プレビュー城壁確認完了押下");
        _battleProperties.layoutMode = GUI_BattleB_Properties.LAYOUT_MODE.PREVIEW_READY;
    }

    public void OnClickPreviewEndCancelButton()
    {
        Debug.Log("プレビュー終了-いいえ");
        _battleProperties.isPause = false;
    }

    public void OnClickPreviewEndAcceptButton()
    {
        Debug.Log("プレビュー終了-はい");
    }

    public void OnClickAcceptNextSearch()
    {
        Debug.Log("PvP次の対戦相手へ - 次を探すボタン");
    }

    public void onClickAcceptEscapePvP()
    {
        Debug.Log("退却の確認 - 対戦をやめるボタン");
    }
    #endregion //onclick callbacks

    #region private functions
    /// <summary>
    /// Builds a fully populated result: fixed fame, gold and rank numbers, five troop results where
    /// entries 1 and 3 have no level-up info, three materials, two weapons, ten gained troops from
    /// dataArray 11 to 20 with only entry 18 flagged true, two crystals, and a versus point using
    /// troopsSlot[0], so Start must have filled troopsSlot first.
    /// </summary>
    private ShareBattleResult CreateSampleResultSetData()
    {
        ShareBattleResult resultSetData = new ShareBattleResult();

        resultSetData.fameGet = 1000;
        resultSetData.fameNext = 2000;
        resultSetData.fameProgress = 0.6f;
        resultSetData.rankNow = 23;
        resultSetData.goldGet = 123456;
        resultSetData.goldNow = 123456789;
        resultSetData.goldProgress = 0.4f;
        resultSetData.troopsResult = new ShareBattleResult.TroopsResult[]
        {
            new ShareBattleResult.TroopsResult(GetRandomLevelUpTroopsInfo(), 110, 0.1f, 991),
            new ShareBattleResult.TroopsResult(null, 120, 0.2f, 992),
            new ShareBattleResult.TroopsResult(GetRandomLevelUpTroopsInfo(), 130, 0.3f, 993),
            new ShareBattleResult.TroopsResult(null, 140, 0.4f, 994),
            new ShareBattleResult.TroopsResult(GetRandomLevelUpTroopsInfo(), 150, 0.5f, 995),
        };
        resultSetData.levelUpKingdomRank = new ShareBattleResult.LevelUpKingdomRank("国家ランクが 1 → 2 になりました");
        resultSetData.levelUpKingdomRank.infoTexts = new string[] {
            "最大人口が 123,456,789人 アップ！",
            "人口の増加スピードが 毎秒123,456,789人　アップ！",
            "フレンドの上限が 12人 アップ！",
        };
        resultSetData.getEvolutionMaterials = new ShareBattleResult.GetEvolutionMaterials[] {
            new ShareBattleResult.GetEvolutionMaterials(new Share.ItemMaterialParameterInformation(1, "ItemNo1", "hoge", Share.RARITY.N, Share.EVOLUTION_MATERIAL_TYPE.BODY), 11),
            new ShareBattleResult.GetEvolutionMaterials(new Share.ItemMaterialParameterInformation(2, "ItemNo2", "hoge", Share.RARITY.HN, Share.EVOLUTION_MATERIAL_TYPE.SPIRIT), 12),
            new ShareBattleResult.GetEvolutionMaterials(new Share.ItemMaterialParameterInformation(101, "ItemNo3", "hoge", Share.RARITY.R, string.Empty), 13)
        };
        resultSetData.getWeapons = new ShareBattleResult.GetWeapons[]{
            new ShareBattleResult.GetWeapons(new Share.WeaponParameterInformation(1, "WeaponNo1", "foo", Share.WEAPON_TYPE.ATTACK, Share.RARITY.N, Share.WEAPON_ADVANTAGE_TYPE.ATTACK, Share.SUCCESS_GRADE.GREAT, 100, 0, 0, null, Share.ELEMENT_TYPE.NONE), Share.SUCCESS_GRADE.GREAT, 11),
            new ShareBattleResult.GetWeapons(new Share.WeaponParameterInformation(2, "WeaponNo2", "foo", Share.WEAPON_TYPE.DEFENSE, Share.RARITY.HN, Share.WEAPON_ADVANTAGE_TYPE.SORTIE_GAUGE, Share.SUCCESS_GRADE.SUPER, 200, 0, 0, null, Share.ELEMENT_TYPE.NONE), Share.SUCCESS_GRADE.SUPER, 12),
        };
        resultSetData.getTroops = new ShareBattleResult.GetTroops[]{
            new ShareBattleResult.GetTroops(_myData.dataArray[11], false),
            new ShareBattleResult.GetTroops(_myData.dataArray[12], false),
            new ShareBattleResult.GetTroops(_myData.dataArray[13], false),
            new ShareBattleResult.GetTroops(_myData.dataArray[14], false),
            new ShareBattleResult.GetTroops(_myData.dataArray[15], false),
            new ShareBattleResult.GetTroops(_myData.dataArray[16], false),
            new ShareBattleResult.GetTroops(_myData.dataArray[17], false),
            new ShareBattleResult.GetTroops(_myData.dataArray[18], true),
            new ShareBattleResult.GetTroops(_myData.dataArray[19], false),
            new ShareBattleResult.GetTroops(_myData.dataArray[20], false),
        };
        resultSetData.getCrystal = new ShareBattleResult.GetCrystal[]{
            new ShareBattleResult.GetCrystal(new Share.GuardianInformation(1, "CrystalNo1", Share.GUARDIAN_TYPE.GREAT_DRAGON, Share.ELEMENT_TYPE.FIRE, 0, Share.RARITY.UR), 10, 11),
            new ShareBattleResult.GetCrystal(new Share.GuardianInformation(2, "CrystalNo2", Share.GUARDIAN_TYPE.GREAT_DRAGON, Share.ELEMENT_TYPE.LEAF, 0, Share.RARITY.UR), 20, 12),
        };
        resultSetData.getVersusPoint = new ShareBattleResult.GetVersusPoint("PLAYER_NAME", troopsSlot[0].troopData, 99999999, 99999999, 1000, 2000, 3000, false, -1);

        return resultSetData;
    }

    /// <summary>
    /// Stacks 200x30 rects right of centre at 30-pixel steps; on a 1920x1080 screen index 2 gives x
    /// = 960 + 200 = 1160 and y = 540 - 300 + 60 = 300. Integer division rounds odd sizes down.
    /// </summary>
    Rect GetGUIButton(int index)
    {
        return new Rect(Screen.width / 2 + 200, Screen.height / 2 - 300 + 30 * index, 200, 30);
    }

    /// <summary>
    /// Shuffles the enum values by sorting them on random keys from _random and returns the first;
    /// an enum with no values yields default(T).
    /// </summary>
    static T RandomEnumValue<T> ()
    {
        var v = Enum.GetValues (typeof (T));
        return (T) v.Cast<T>().OrderBy(x=>_random.Next()).FirstOrDefault();
    }

    /// <summary>
    /// Builds random level-up texts; int Random.Range excludes its max, so levelText reads like
    /// "3/45+7" with parts from 1–9, 11–98 and 1–9, while the float progress range includes both 0
    /// and 1.
    /// </summary>
    ShareBattleResult.LevelUpTroopsInfo GetRandomLevelUpTroopsInfo()
    {
        return new  ShareBattleResult.LevelUpTroopsInfo{
            levelText = UnityEngine.Random.Range(1,10) + "/" + UnityEngine.Random.Range(11,99) + "+" + UnityEngine.Random.Range(1,10),
            skillLevelText = UnityEngine.Random.Range(1,10) + "/" + UnityEngine.Random.Range(11,99),
            attackText = UnityEngine.Random.Range(100,1000) + "/" + UnityEngine.Random.Range(100,1000),
            sortieText = UnityEngine.Random.Range(1000,10000) + "+" + UnityEngine.Random.Range(500,1000),
            nextExpText = UnityEngine.Random.Range(10000,100000).ToString(),
            nextExpProgress = UnityEngine.Random.Range(0f , 1f),
        };
    }
    #endregion //private functions

    #region Inspector support functions
    /// <summary>
    /// Runs in the editor when Inspector values change or the script loads, so toggling
    /// _enableFrameRateSetting applies at once; Awake still sets 30 regardless.
    /// </summary>
    void OnValidate()
    {
        Application.targetFrameRate = _enableFrameRateSetting ? 30 : -1;
    }
    #endregion //Inspector support functions
}
