/*
 * Keeps the barracks level, its pending level-up state and the offense party list in static
 * fields, and runs each barracks server request as a coroutine on a MonoBehaviour supplied by the
 * caller. The Init methods seed this static state from loaded data, and the get methods read it
 * back. isLevelUpComplete compares the stored completion time with the current Unix time. Every
 * request coroutine has the same shape: PreCoroutine, one WebAPI call, a wait once per frame until
 * WebAPI.isDone, then PostCoroutine. Only the two level-up coroutines give PostCoroutine code that
 * writes the level-up fields, and the get*Result methods wrap whatever WebAPI.RootJson holds when
 * they are called.
 */
using System.Xml.Serialization;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SELDANOR.SelvaTec;

namespace SELDANOR
{
    /// <summary>
    /// 兵舎系のマネージャ クラス
    /// </summary>
    public class Barracks : ManagerBase<Barracks>
    {
        /// <summary>
        /// Barracks level. Only InitLvlup and the skip coroutine's PostCoroutine callback write it;
        /// the callback takes it from the response key "lvl".
        /// </summary>
        static int level;
        /// <summary>
        /// The start coroutine's callback sets this and the skip coroutine's callback clears it. It
        /// is stored separately from levelUpTime, and nothing here keeps the two in step.
        /// </summary>
        static bool levelUpWait;
        /// <summary>
        /// Stays null until InitPartyList runs. setOffensePartyCoroutine dereferences it, so
        /// InitPartyList must be called before setOffenseParty.
        /// </summary>
        static PartyList partyList;
        

        /// <summary>
        /// All data lives in static fields, so instances hold no state of their own.
        /// </summary>
        public Barracks(){}

        #region マネージャが保持するデータ

        /// <summary>
        /// レベルアップの完了UNIX時間
        /// </summary>
        static long levelUpTime = 0;

        #endregion
        #region マネージャ初期化処理

        /// <summary>
        /// レベルをセットする
        /// </summary>
        public static void InitLvlup(int lvl, bool wait, long time)
        {
            // Overwrites all three level-up values together, replacing anything a coroutine
            // callback wrote earlier.
            level = lvl;
            levelUpWait = wait;
            levelUpTime = time;
        }

        public static void InitPartyList(GenericOffenseParty offenseParty)
        {
            // Builds a new PartyList on each call, so references taken earlier from getPartyList
            // keep pointing at the old list.
            partyList = new PartyList(offenseParty);
        }

        #endregion
        #region データを取得する処理
        /// <summary>
        /// 編成中部隊リストを返す
        /// </summary>
        /// <returns>編成リスト</returns>
        public static PartyList getPartyList()
        {
            // Returns the shared instance itself, so edits made through it are what
            // setOffenseParty later sends.
            return partyList;
        }

        /// <summary>
        /// レベルアップ情報を返す
        /// </summary>
        /// <returns>レベル</returns>
        public static int getLevel()
        {
            return level;
        }

        /// <summary>
        /// レベルアップ情報を返す
        /// </summary>
        /// <returns>レベルアップ完了UNIX時間</returns>
        public static long getLevelUpTime()
        {
            return levelUpTime;
        }

        /// <summary>
        /// レベルアップ情報を返す
        /// </summary>
        /// <returns>レベルアップ待機フラグ</returns>
        public static bool isLevelUpWait()
        {
            return levelUpWait;
        }

        /// <summary>
        /// レベルアップが完了しているかどうか
        /// </summary>
        /// <returns>true:完了、false:ペンディング中</returns>
        public static bool isLevelUpComplete()
        {
            // Example: with levelUpTime 1000, now 999 gives false and now 1000 gives true. After a
            // skip, levelUpTime is 0, so any non-negative now reports complete.
            long now = Common.GetUnixTimeNow();
            if (now >= levelUpTime)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 部隊合成時の結果情報を返す
        /// </summary>
        public static SynthResult getSynthTroopsResult()
        {
            // Reads WebAPI.RootJson at the moment of the call, so call it after the synth request
            // has finished and before another request replaces the root.
            return new SynthResult(WebAPI.RootJson);
        }

        /// <summary>
        /// 部隊進化時の結果情報を返す
        /// </summary>
        public static EvoResult getEvoTroopsResult()
        {
            // Like the other result getters, this wraps the current RootJson, so it must follow
            // the evolve request's completion.
            return new EvoResult(WebAPI.RootJson);
        }

        /// <summary>
        /// 武器作成時の結果情報を返す
        /// </summary>
        public static GenWeaponResult getGenWeaponResult()
        {
            return new GenWeaponResult(WebAPI.RootJson);
        }

        /// <summary>
        /// 武器装備時の結果情報を返す
        /// </summary>
        public static SetWeaponResult getSetWeaponResult()
        {
            return new SetWeaponResult(WebAPI.RootJson);
        }

        /// <summary>
        /// 武器外し時の結果情報を返す
        /// </summary>
        public static UnsetWeaponResult getUnsetWeaponResult()
        {
            return new UnsetWeaponResult(WebAPI.RootJson);
        }

        #endregion

        #region APIを利用するメソッド

        /// <summary>
        /// 兵舎レベルアップ開始。ペンディング状態を開始
        /// </summary>
        public static void startLvlUp(MonoBehaviour caller)
        {
            // The coroutine runs on the caller, so Unity stops it if the caller is destroyed or
            // its GameObject is deactivated, and the PostCoroutine step then never runs.
            caller.StartCoroutine(startLvlUpCoroutine(caller));
        }

        /// <summary>
        /// ペンディングを即時終了し開放する
        /// </summary>
        public static void skipLvlUp(MonoBehaviour caller)
        {
            caller.StartCoroutine(skipLvlUpCoroutine(caller));
        }

        /// <summary>
        /// 編成部隊を変更する
        /// </summary>
        public static void setOffenseParty(MonoBehaviour caller)
        {
            caller.StartCoroutine(setOffensePartyCoroutine(caller));
        }

        /// <summary>
        /// 部隊を合成する
        /// </summary>
        public static void synthTroops(MonoBehaviour caller,  long uTroopsIdx, List<long> sTroopsIdx)
        {
            caller.StartCoroutine(synthTroopsCoroutine(caller, uTroopsIdx, sTroopsIdx));
        }

        /// <summary>
        /// 部隊を進化する
        /// </summary>
        public static void evoTroops(MonoBehaviour caller, long uTroopsIdx)
        {
            caller.StartCoroutine(evoTroopsCoroutine(caller, uTroopsIdx));
        }

        /// <summary>
        /// 武器を作成する
        /// </summary>
        public static void genWeapon(MonoBehaviour caller, int weaponNo)
        {
            caller.StartCoroutine(genWeaponCoroutine(caller, weaponNo));
        }

        /// <summary>
        /// 武器を装備する
        /// </summary>
        public static void setWeapon(MonoBehaviour caller, long wUserWeaponIdx, int uTroopsIdx)
        {
            caller.StartCoroutine(setWeaponCoroutine(caller, wUserWeaponIdx, uTroopsIdx));
        }

        /// <summary>
        /// 武器外しを実行する
        /// </summary>
        public static void unsetWeapon(MonoBehaviour caller, long wUserWeaponIdx)
        {
            caller.StartCoroutine(unsetWeaponCoroutine(caller, wUserWeaponIdx));
        }

        #endregion

        #region コルーチン

        /// <summary>
        /// 兵舎レベルアップ開始
        /// </summary>
        private static IEnumerator startLvlUpCoroutine(MonoBehaviour caller)
        {
            // The steps run in a fixed order, and the response is read only after isDone turns
            // true, inside the callback given to PostCoroutine.
            PreCoroutine(null);
            WebAPI.startLvlUpBarracks(caller);
            while (!WebAPI.isDone()) yield return null;

            PostCoroutine(() =>
                {
                    // compTime becomes the Unix time that isLevelUpComplete compares against.
                    // level is not changed until a skip response or a new InitLvlup.
                    levelUpTime = WebAPI.getResponseKeyLong("compTime");
                    levelUpWait = true;
                },null);
        }

        /// <summary>
        /// レベルアップスキップ
        /// </summary>
        private static IEnumerator skipLvlUpCoroutine(MonoBehaviour caller)
        {
            PreCoroutine(null);
            WebAPI.skipLvlUpBarracks(caller);
            while (!WebAPI.isDone()) yield return null;
            PostCoroutine(() => 
            {
                // ペンディング解除
                levelUpTime = 0;
                // Setting levelUpTime to 0 makes isLevelUpComplete report true at once. The new
                // level comes from the server response rather than being incremented here.
                level = WebAPI.getResponseKeyInt("lvl");
                levelUpWait = false;
            },null);
        }

        /// <summary>
        /// 編成部隊を変更する
        /// </summary>
        private static IEnumerator setOffensePartyCoroutine(MonoBehaviour caller)
        {
            PreCoroutine(null);
            // Sends the current list contents and main party number of the shared partyList.
            WebAPI.setOffenseParty(caller,partyList.getList(),partyList.mainPartyNo);
            while (!WebAPI.isDone()) yield return null;
            // Both arguments are null, so no barracks field changes after this request.
            PostCoroutine(null,null);
        }

        /// <summary>
        /// 部隊を合成
        /// </summary>
        private static IEnumerator synthTroopsCoroutine(MonoBehaviour caller, long uTroopsIdx, List<long> sTroopsIdx)
        {
            PreCoroutine(null);
            // The troop and weapon coroutines from here on pass no callbacks. Their outcome is
            // read afterwards through the matching get*Result method, which wraps WebAPI.RootJson.
            WebAPI.synthTroops(caller, uTroopsIdx, sTroopsIdx);
            while (!WebAPI.isDone()) yield return null;
            PostCoroutine(null,null);
        }

        /// <summary>
        /// 部隊を進化
        /// </summary>
        private static IEnumerator evoTroopsCoroutine(MonoBehaviour caller, long uTroopsIdx)
        {
            PreCoroutine(null);
            WebAPI.evoTroops(caller, uTroopsIdx);
            while (!WebAPI.isDone()) yield return null;
            PostCoroutine(null,null);
        }

        /// <summary>
        /// 武器を作成
        /// </summary>
        private static IEnumerator genWeaponCoroutine(MonoBehaviour caller, int weaponNo)
        {
            PreCoroutine(null);
            WebAPI.genWeapon(caller, weaponNo);
            while (!WebAPI.isDone()) yield return null;
            PostCoroutine(null,null);
        }

        /// <summary>
        /// 武器を装備
        /// </summary>
        private static IEnumerator setWeaponCoroutine(MonoBehaviour caller, long wUserWeaponIdx, int uTroopsIdx)
        {
            PreCoroutine(null);
            WebAPI.setWeapon(caller, wUserWeaponIdx, uTroopsIdx);
            while (!WebAPI.isDone()) yield return null;
            PostCoroutine(null,null);
        }

        /// <summary>
        /// 武器外しを実行する
        /// </summary>
        private static IEnumerator unsetWeaponCoroutine(MonoBehaviour caller, long wUserWeaponIdx)
        {
            PreCoroutine(null);
            WebAPI.unsetWeapon(caller, wUserWeaponIdx);
            while (!WebAPI.isDone()) yield return null;
            // Same shape as the other weapon coroutines: the stored barracks level and party state
            // are left untouched.
            PostCoroutine(null,null);
        }

        #endregion

    }
}
