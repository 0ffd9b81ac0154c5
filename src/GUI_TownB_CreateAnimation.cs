/*
 * A singleton that hosts the weapon-creation, troops-combine, combine-result and gacha-result
 * animations. Each one comes from its inspector field or, on first access, is loaded from
 * Resources under GUI/Animation and parented to this object. The weapon and troops Play methods
 * pass two callbacks: the first shows the full-screen touch panel, the second hides it and then
 * calls the caller's callback. Gacha results show the panel at once and start playing after half a
 * second. Inspector test flags make OnValidate play samples built from random data.
 */
using System;
using System.Linq;
using UnityEngine;
using Gui;

/// <summary>
/// 生成演出関連
/// WeaponCombineAnimation、TroopsCombineAnimationを制御
/// </summary>
[PrefabPath("GUI/Animation/CreateAnimation")]
public class GUI_TownB_CreateAnimation : SingletonBase<GUI_TownB_CreateAnimation>
{
    /// <summary>
    /// The weapon and troops test flags are cleared again in their completion callbacks.
    /// </summary>
    [SerializeField] private bool testWeaponCreate;
    [SerializeField] private bool testTroopsCombine;
    [SerializeField] private bool testGachaResult;
    [SerializeField] private bool testRarityEffect;
    [SerializeField] private bool testExtra;

    [SerializeField] private UIPanel _panel;
    [SerializeField] private UIRoot _root;
    [SerializeField] private UISprite _rarityEffect;

    [SerializeField] private GUI_TownB_WeaponCombineAnimation _weaponCreateAnimation;
    [SerializeField] private GUI_TownB_TroopsCombineAnimation _troopsCombineAnimation;
    [SerializeField] private GUI_TownB_TroopsCombineResult _combineResult;
    [SerializeField] private GUI_TownB_GachaResult _gachaResult;
    [SerializeField] private GUI_TownB_Fade _fade;

    /// <summary>
    /// Loaded lazily from Root.Instance; stays null if there is no Root.
    /// </summary>
    public UIRoot rootUI
    {
        get
        {
            if (_root == null)
            {
                Root root = Root.Instance;

                if (root != null)
                {
                    _root = root.uiRoot;
                }
            }

            return _root;
        }
    }

    public UISprite rarityEffect { get { return _rarityEffect; } }

    /// <summary>
    /// The full-screen panel over the animations; its UIEventTrigger takes the taps that skip or
    /// close them (TroopsCombineResult, WeaponCombineAnimation) and the tutorial points at it.
    /// </summary>
    public UIPanel TouchPanel { get { return _panel; } }

    /// <summary>
    /// 武器生成演出
    /// </summary>
    public GUI_TownB_WeaponCombineAnimation weaponCreateAnimation
    {
        get
        {
            // Unity's bool check treats a destroyed object as false, so a destroyed view is loaded
            // again.
            if (_weaponCreateAnimation)
            {
                return _weaponCreateAnimation;
            }

            _weaponCreateAnimation = LoadFromResources<GUI_TownB_WeaponCombineAnimation>("WeaponCreate");

            return _weaponCreateAnimation;
        }
    }

    /// <summary>
    /// 武将合成演出
    /// </summary>
    public GUI_TownB_TroopsCombineAnimation troopsCombineAnimation
    {
        get
        {
            if (_troopsCombineAnimation)
            {
                return _troopsCombineAnimation;
            }

            _troopsCombineAnimation = LoadFromResources<GUI_TownB_TroopsCombineAnimation>("TroopsCombine");

            return _troopsCombineAnimation;
        }
    }

    /// <summary>
    /// 武将合成結果表示クラスへのアクセス
    /// </summary>
    public GUI_TownB_TroopsCombineResult combineResult
    {
        get
        {
            if (_combineResult)
            {
                return _combineResult;
            }
            _combineResult = LoadFromResources<GUI_TownB_TroopsCombineResult>("CombineResult");
            return _combineResult;
        }
    }

    /// <summary>
    /// ガチャ結果クラスへのアクセス
    /// </summary>
    public GUI_TownB_GachaResult gachaResult
    {
        get
        {
            if (_gachaResult)
            {
                return _gachaResult;
            }

            _gachaResult = LoadFromResources<GUI_TownB_GachaResult>("GachaResult");

            return _gachaResult;
        }
    }

    /// <summary>
    /// ガチャ結果クラスへのアクセス
    /// </summary>
    /// <returns></returns>
    public GUI_TownB_GachaResult GetGachaResult()
    {
        return gachaResult;
    }

    T LoadFromResources<T>(string name) where T : MonoBehaviour
    {
        // The name is appended to the folder, for example "WeaponCreate" →
        // "GUI/Animation/WeaponCreate". AddChild creates the copy under this object, and the
        // component is read from that copy.
        var prefab = Resources.Load(string.Format("GUI/Animation/{0}", name), typeof(T)) as MonoBehaviour;

        var instance = NGUITools.AddChild(gameObject, prefab.gameObject);

        return instance.GetComponent<T>();
    }

    protected override void Awake()
    {
        // The singleton base runs first. Placing the panel 10 above the main content panel (for
        // example 5 → 15) draws the animations on top; the controller singleton must already
        // exist.
        base.Awake();

        _panel.depth = SingletonBase<GUI_TownB_MainContentController>.Instance.panel.depth + 10;
    }

    /// <summary>
    /// 武器生成演出のセットアップとスタート
    /// </summary>
    /// <param name="materials">素材</param>
    /// <param name="after">生成後の武器</param>
    /// <param name="grade">成功度</param>
    /// <param name="callback">全演出終了後のコールバック</param>
    public void PlayWeaponCreate(Share.ItemMaterialParameterInformation[] materials, Share.WeaponParameterInformation after, Share.SUCCESS_GRADE grade, Action callback = null)
    {
        Action _callback = callback;

        // The first callback shows the touch panel; the second hides it before handing control
        // back to the caller.
        weaponCreateAnimation.Play(materials, after, grade, 
            () =>
            {
                _panel.gameObject.SetActive(true);
            },
            () =>
            {
                _panel.gameObject.SetActive(false);
                if (_callback != null) _callback();
            });
    }

    /// <summary>
    /// 武将合成演出のセットアップとスタート
    /// </summary>
    /// <param name="materials">素材</param>
    /// <param name="after">生成後の武将</param>
    /// <param name="grade">成功度</param>
    /// <param name="leaderLvLimit">リーダーレベル</param>
    /// <param name="levelUpData">レベルアップ演出に必要な情報</param>
    /// <param name="callback">全演出終了後のコールバック</param>
    public void PlayTroopsCombine(Share.TroopsData[] materials, Share.TroopsData after, Share.SUCCESS_GRADE grade, int leaderLvLimit, GUI_TownB_TroopsCombineResult.TroopsLevelUpData[] levelUpData, int powerAdd, Action callback = null)
    {
        Action _callback = callback;

        // Same panel handling as the weapon animation, with the level-up data and powerAdd passed
        // through.
        troopsCombineAnimation.Play(materials, after, grade, leaderLvLimit, levelUpData, powerAdd,
            () =>
            {
                _panel.gameObject.SetActive(true);
            },
            () =>
            {
                _panel.gameObject.SetActive(false);
                if (_callback != null) _callback();
            });
    }

    /// <summary>
    /// 武将合成演出のテスト
    /// </summary>
    /// <param name="callback"></param>
    public void PlayTroopsCombineTest(Action callback = null)
    {
        Action _callback = callback;

        var infos = new[]
                    {
                        new GUI_TownB_TroopsCombineResult.TroopsLevelUpData("1", "1", attack:"10", basePopulation:"20", populationLost:"30", sortieGauge:"100",maxExp:500,nowExp:1000),
                        new GUI_TownB_TroopsCombineResult.TroopsLevelUpData("2", "1", attack:"30", basePopulation:"21", populationLost:"31", sortieGauge:"110",maxExp:3000,nowExp:3000),
                        new GUI_TownB_TroopsCombineResult.TroopsLevelUpData("3", "1", attack:"70", basePopulation:"22", populationLost:"32", sortieGauge:"120",maxExp:6000,nowExp:6000),
                        new GUI_TownB_TroopsCombineResult.TroopsLevelUpData("4", "1", attack:"120", basePopulation:"23", populationLost:"33", sortieGauge:"130",maxExp:10000,nowExp:10000),
                        new GUI_TownB_TroopsCombineResult.TroopsLevelUpData("5", "1", attack:"2000", basePopulation:"24", populationLost:"34", sortieGauge:"140",maxExp:20000,nowExp:20000,startExp:15000),
                    };
        // Materials are a random 1–5 troops, and the result is the first of a separate random set.
        // Random.Range with ints excludes its maximum, so powerAdd is 0–5.
        PlayTroopsCombine(GetRandomTroops(), GetRandomTroops()[0], ShareUtils.GetEnumAny<Share.SUCCESS_GRADE>(), 0, infos, UnityEngine.Random.Range(0,6),
            () =>
            {
                testTroopsCombine = false;
                if (_callback != null) _callback();
            });
    }

    /// <summary>
    /// ガチャ結果表示のセットアップとスタート
    /// </summary>
    /// <param name="gachaType">ガチャのタイプ。</param>
    /// <param name="turnGachaDatas">ガチャの1回or10回単位の詳細データ</param>
    /// <param name="receivedItems">クリアボーナスなどの特殊な獲得アイテム情報</param>
    public void PlayGachaResult(Share.GACHA_TYPE gachaType, Share.TurnGachaData[] turnGachaDatas, Share.ReceivedItemInformation[] receivedItems)
    {
        // The panel is shown before Init so the result view appears inside it; this method does
        // not hide it again.
        _panel.gameObject.SetActive(true);        
        gachaResult.Init(gachaType, turnGachaDatas, receivedItems);

        // 直接呼ばずに、coroutineで少し待機してから呼び出す
        StartCoroutine(Wait(gachaResult.Play, 0.5f));
    }

    public void ContinueGachaResult()
    {
        gachaResult.Continue();
    }

    /// <summary>
    /// Reading this loads the gacha view if it has not been loaded yet.
    /// </summary>
    public bool isGachaPlaying { get { return gachaResult.isOpening; } }

    System.Collections.IEnumerator Wait(Action callback, float waitTime)
    {
        // WaitForSeconds uses scaled time, so the delay stops while Time.timeScale is 0.
        yield return new WaitForSeconds(waitTime);
        callback();
    }

    /// <summary>
    /// テスト
    /// </summary>
    void OnValidate()
    {
        // OnValidate runs in the editor when inspector values change; each checked flag starts its
        // sample animation.
        if (testWeaponCreate)
            PlayWeaponCreate(GetRandomMaterials(), GetRandomWeapon(), ShareUtils.GetEnumAny<Share.SUCCESS_GRADE>(),
                () =>
                {
                    testWeaponCreate = false;
                });

        if (testTroopsCombine)
        {
            var combineResultInfos = new[]
                                     {
                                         new GUI_TownB_TroopsCombineResult.TroopsLevelUpData("1", "1", attack : "10", basePopulation : "0", populationLost : "0", sortieGauge : "100", maxExp : 500, nowExp:1000),
                                         new GUI_TownB_TroopsCombineResult.TroopsLevelUpData("2", "1", attack : "30", basePopulation : "0", populationLost : "0", sortieGauge : "110", maxExp : 3000, nowExp:3000),
                                         new GUI_TownB_TroopsCombineResult.TroopsLevelUpData("3", "1", attack : "70", basePopulation : "0", populationLost : "0", sortieGauge : "120", maxExp : 6000, nowExp:6000),
                                         new GUI_TownB_TroopsCombineResult.TroopsLevelUpData("4", "1", attack : "120", basePopulation : "0", populationLost : "0", sortieGauge : "130", maxExp : 10000, nowExp:10000),
                                         new GUI_TownB_TroopsCombineResult.TroopsLevelUpData("5", "1", attack : "2000", basePopulation : "0", populationLost : "0", sortieGauge : "140", maxExp : 20000, nowExp:20000, startExp:15000),
                                     };

            PlayTroopsCombine(GetRandomTroops(), GetRandomTroops()[0], Share.SUCCESS_GRADE.SUPER, 1, combineResultInfos, UnityEngine.Random.Range(0,6),
                () =>
                {
                    testTroopsCombine = false;
                });
        }

        if (testGachaResult)
        {
            PlayGachaResult(Share.GACHA_TYPE.RARE, GetRandomGachaData(), new Share.ReceivedItemInformation[]{});
        }
    }

    Share.ItemMaterialParameterInformation[] GetRandomMaterials()
    {
        // The integer maximum is excluded, so this gives 1–6 materials with numbers from 101 to
        // 350.
        int num = UnityEngine.Random.Range(1, 7);  // 素材数
        Share.ItemMaterialParameterInformation[] materials = new Share.ItemMaterialParameterInformation[num];

        for (int i = 0; i < num; i++)
        {
            materials[i] = new Share.ItemMaterialParameterInformation(
                UnityEngine.Random.Range(101, 351),
                "wep" + i,
                "about" + i,
                Share.RARITY.N,
                string.Empty);
        }

        return materials;
    }

    /// <summary>
    /// テスト用に適当な武器を生成して返す
    /// </summary>
    Share.WeaponParameterInformation GetRandomWeapon()
    {
        return new Share.WeaponParameterInformation(11 + UnityEngine.Random.Range(0, 10),     // 11-20
                                                    "Name",
                                                    "About",
                                                    ShareUtils.GetEnumAny<Share.WEAPON_TYPE>(),
                                                    ShareUtils.GetEnumAny<Share.RARITY>(),
                                                    ShareUtils.GetEnumAny<Share.WEAPON_ADVANTAGE_TYPE>(),
                                                    ShareUtils.GetEnumAny<Share.SUCCESS_GRADE>(),
                                                    100, 0, 0, null, Share.ELEMENT_TYPE.NONE);
    }

    /// <summary>
    /// 武将合成用のデータを適当に生成して返す
    /// </summary>
    Share.TroopsData[] GetRandomTroops()
    {
        // Gives 1–5 dummy troops.
        int num = UnityEngine.Random.Range(1, 6);
        return ShareDummyData.GenDummyTroopsData(ShareDummyData.GenDummyTroopsInfos(),
                                                 num,
                                                 null,
                                                 null);
    }

    /// <summary>
    /// ガチャ結果用のデータを適当に生成して返す
    /// </summary>
    Share.TurnGachaData[] GetRandomGachaData()
    {
        // Eleven entries, each a random troops with rarity between N and UR and a 50% chance of
        // being marked new.
        return Enumerable.Range(0, 11).Select(_ =>
        {
            Share.TroopsInformation troops = ShareTroopsDB.Instance.GetAnyRareTroopsInfo(Share.RARITY.N, Share.RARITY.UR);
            bool isNew = (UnityEngine.Random.Range(0, 2) == 1);

            return new Share.TurnGachaData(troops.TroopsNo, troops.rarity, isNew, 0);
        }).ToArray();
    }
}
