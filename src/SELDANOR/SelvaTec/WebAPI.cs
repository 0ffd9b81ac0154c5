/*
 * Wraps the game server's HTTP API as a static manager: each public request method packs its
 * arguments into a dictionary and starts a POST or GET coroutine on the MonoBehaviour the caller
 * passes in, aimed at one of three base URLs. Before every API request, getHeaders restamps one
 * shared header dictionary with a nonce, the app time, the access token and the resource version.
 * makeHash builds a digest from those same headers plus the request JSON, and getAPICryptLevel
 * sorts a URL into one of four levels. Response state sits in static fields that read-only
 * properties and the getResponseKey helpers expose, and Initialize resets it. Because all of this
 * is static, only one request's headers and one response are held at a time.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Ionic.Zlib;

namespace SELDANOR.SelvaTec
{
	public partial class WebAPI : ManagerBase<WebAPI>
	{
		/// <summary>
		/// The levels getAPICryptLevel can return: SSL for URLs under APISSLBase, TYPE1 for the
		/// three names makeUserAcnt, getAccessToken and getResListFileURL under APIBase, TYPE2 for
		/// every other name under APIBase, and NONE for anything else.
		/// </summary>
		private enum APICRYPTLEVEL
		{
			NONE,
			TYPE1,
			TYPE2,
			SSL
		}

		/// <summary>
		/// Not readonly, because Initialize assigns it again. getAPICryptLevel sorts URLs by
		/// substring match against this value, so editing the literal also changes how requests are
		/// classified.
		/// </summary>
		private static string APIBase = "http://api-host.example/game-api/";

		/// <summary>The game API's folder, where the server also keeps the resource list.</summary>
		public static string ApiFolder { get { return APIBase; } }

		/// <summary>
		/// Base for getUUID, getNativeToken and getTransferInfo. Any URL containing this string is
		/// classified as SSL before the plain base is checked.
		/// </summary>
		private static string APISSLBase = "https://api-host.example/game-api/";

		/// <summary>
		/// Used only by getNativeSessionID. URLs under it match neither API base, so
		/// getAPICryptLevel returns NONE for them.
		/// </summary>
		private static string NativeSessionBase = "https://session-host.example/native/session/";

		/// <summary>
		/// Only cleared by Initialize here. The pushToken parameters of makeUserAcnt and
		/// getAccessToken hide this field, so those methods send their argument and not this value.
		/// </summary>
		public static string pushToken = string.Empty;

		/// <summary>
		/// Copied into the accesstoken header on every getHeaders call, and joined into the
		/// makeHash input for requests outside the three bootstrap names. The header initializer
		/// below reads it only once, while it is still empty, so getHeaders is what keeps the
		/// header current.
		/// </summary>
		public static string mAccessToken = string.Empty;

		/// <summary>
		/// Read only by makeHash, which places it just before the access token in the hashed string
		/// for non-bootstrap requests. An empty value still adds its trailing comma.
		/// </summary>
		public static string pNativeToken = string.Empty;

		/// <summary>
		/// Written as a decimal string into the resversion header by getHeaders. Initialize loads
		/// it from Save.getResVer.
		/// </summary>
		public static int resVersion = 1;

		/// <summary>
		/// One shared, mutable dictionary that serves every request. nonce, apptime, accesstoken
		/// and resversion are overwritten by getHeaders. User-Agent and locale are evaluated once,
		/// when the type is initialised, and psession is changed only by UpdatePassCode. makeHash
		/// reads keys through the indexer, which throws KeyNotFoundException on a missing key, so
		/// removing an entry breaks hashing.
		/// </summary>
		private static Dictionary<string, string> headers = new Dictionary<string, string>
		{
			{ "Content-Type", "application/octet-stream" },
			{ "User-Agent", Common.UserAgent },
			{ "X-MUGENAI-accesstoken", mAccessToken },
			{ "X-MUGENAI-nonce", "X-MUGENAI-nonce" },
			{ "X-MUGENAI-appversion", "1.4.0" },
			{ "X-MUGENAI-resversion", "X-MUGENAI-resversion" },
			{
				"X-MUGENAI-ostype",
				2.ToString()
			},
			{ "X-MUGENAI-requestname", "X-MUGENAI-requestname" },
			{ "X-MUGENAI-locale", Common.LangInfo },
			{ "X-MUGENAI-psession", Common.PassCode },
			{ "X-MUGENAI-apptime", "X-MUGENAI-apptime" },
			{ "X-MUGENAI-oth", "X-MUGENAI-oth" }
		};

		/// <summary>
		/// Body that every parameterless request shares: a single "d" key mapped to null. The same
		/// instance goes into all of those POST calls, so changing it would change all of them.
		/// </summary>
		private static Dictionary<string, object> requestData2 = new Dictionary<string, object> { { "d", null } };

		/// <summary>
		/// Returned by CookieString and reset to empty by Initialize.
		/// </summary>
		private static string mCookie;

		/// <summary>
		/// Numeric status kept as a string. getAppVerStatus parses it, and makeHash joins it raw
		/// into the TYPE1 hash input. Initialize sets it to "0" so that both paths see a number.
		/// </summary>
		private static string mAppVerStatus;

		/// <summary>
		/// Counterpart of mAppVerStatus for the resource version. It follows the same parse and
		/// hash rules.
		/// </summary>
		private static string mResVerStatus;

		/// <summary>
		/// Returned by both ErrCode and getResult. ErrorResult reads responseErrno instead, which
		/// is a separate field.
		/// </summary>
		private static int result;

		private static string mResponceData;

		/// <summary>
		/// Root dictionary that every getResponseKey helper and RootJson read. It is null after
		/// Initialize, so those helpers pass null to JSONSupport until a response dictionary has
		/// been stored.
		/// </summary>
		private static Dictionary<string, object> jsonDict;

		private static string responseHeader;

		private static string responseMessage;

		/// <summary>
		/// Written by setError along with the manager's mErrorCode, and exposed as ErrorResult.
		/// </summary>
		private static int responseErrno;

		private static string errorDetail;

		private static byte[] responseBytes;

		/// <summary>
		/// One-shot flag. setRetry sets it, and the next getHeaders call consumes and clears it.
		/// </summary>
		private static bool isRetry;

		/// <summary>
		/// Nonce string of the most recent non-retry getHeaders call, kept so a retried request can
		/// send the same nonce. Initialize does not reset it, and it stays null until that first
		/// call.
		/// </summary>
		private static string currUnixMSec;

		/// <summary>
		/// Maps server error numbers, stored as boxed int keys, to Japanese descriptions, which
		/// getErrorString returns. The leading digits group the codes: 99xxxx are system, session
		/// and version checks, then 11 to 24 cover account, items, troops, buildings, quest battle,
		/// PvP, shop, friends, payments, exploration and boss events. The codes 990113 to 990115
		/// map to empty text.
		/// </summary>
		public static Hashtable errorTable = new Hashtable
		{
			{ 0, "処理正常" },
			{ 990101, "システムエラー（処理続行不可能なエラーが発生した場合" },
			{ 990102, "バリデーションチェックエラー（パラメータが不足している、型・桁などが異常の場合" },
			{ 990103, "iOS時のみapple審査用チェックで最新があった場合" },
			{ 990104, "メンテ判定でエラーの場合" },
			{ 990105, "セキュリティ改竄判定エラー時" },
			{ 990106, "セッション切れ（アプリの先頭から処理再開時）" },
			{ 990107, "OSタイプ不正" },
			{ 990108, "垢バンユーザ" },
			{ 990109, "アプリバージョンステータスがない、不正である、等" },
			{ 990110, "アプリバージョンアップチェックエラー(アプリのバージョンアップが必要)" },
			{ 990111, "リソースバージョンアップチェックエラー(リソースのバージョンアップが必要)" },
			{ 990112, "ナンスが不正（数字以外など）" },
			{ 990113, string.Empty },
			{ 990114, string.Empty },
			{ 990115, string.Empty },
			{ 110101, "basic データ不正" },
			{ 110102, "jewel データ不正" },
			{ 110103, "pvp データ不正" },
			{ 110104, "friend データ不正" },
			{ 110105, "troops データ不正" },
			{ 110106, "guadian データ不正" },
			{ 110107, "crystal データ不正" },
			{ 110108, "weapon データ不正" },
			{ 110109, "weaponMaterial データ不正" },
			{ 110110, "evolutionMaterial データ不正" },
			{ 110111, "ticket データ不正" },
			{ 110112, "message データ不正" },
			{ 110113, "sup データ不正" },
			{ 110114, "profile データ不正" },
			{ 110115, "info データ不正" },
			{ 110116, "loginBonus データ不正" },
			{ 110117, "feed データ不正" },
			{ 110118, "offenseParty データ不正" },
			{ 110119, "defenseParty データ不正" },
			{ 110120, "slot データ不正" },
			{ 110121, "setting データ不正" },
			{ 110122, "dialog データ不正" },
			{ 110123, "achievement データ不正" },
			{ 110201, "ブリッジ接続エラー（アプリ側は固定のシステムエラー表示）" },
			{ 110301, "ブリッジ接続エラー（アプリ側は固定のシステムエラー表示）" },
			{ 110401, "ブリッジ接続エラー（アプリ側は固定のシステムエラー表示）" },
			{ 110402, "session.updateでエラー（該当するユーザーがいない）発生（アプリはタイトルに戻る）" },
			{ 110403, "突破セッション登録で一意制約エラー（データ破損のため再インストールしてもらう旨のエラーを表示）" },
			{ 110501, "ブリッジ接続エラー（アプリ側は固定のシステムエラー表示）" },
			{ 110502, "people.login.createでエラー「E0998」が発生（アプリは端末のUUIDを削除してタイトルに戻る）" },
			{ 110503, "突破セッション登録で一意制約エラー（データ破損のため再インストールしてもらう旨のエラーを表示）" },
			{ 110599, "システムエラー" },
			{ 110701, "registTypeが「1」の場合でユーザー名が未入力" },
			{ 110702, "registTypeが「2」の場合で出身の地域Noが未入力" },
			{ 110703, "registTypeが「2」の場合で現在の地域Noが未入力" },
			{ 110704, "ユーザー名が禁則文字に該当" },
			{ 110705, "ユーザー名がNGワードに該当" },
			{ 110706, "出身の地域Noがマスタに存在しない" },
			{ 110707, "現在の地域Noがマスタに存在しない" },
			{ 110901, "システムエラー" },
			{ 111001, "NGワードに該当" },
			{ 111002, "禁則文字に該当" },
			{ 120101, "指定されたアイテムを保持していない" },
			{ 120102, "指定された武将を保持していない" },
			{ 120103, "指定されたガーディアンを保持していない" },
			{ 120104, "所持アイテム数よりも指定された売却数が多い" },
			{ 120105, "指定された武将に保護指定されている武将がいます" },
			{ 120106, "指定された武将にリーダ武将がいます" },
			{ 120107, "指定されたガーディアンに保護指定されている武将がいます" },
			{ 120108, "指定された武将で攻撃編成に設定されている武将がいます" },
			{ 120109, "指定された武将で防御編成に設定されている武将がいます" },
			{ 120110, "指定された武将で探索編成に設定されている武将がいます" },
			{ 120501, "存在しないメッセージ" },
			{ 120502, "添付メッセージではない" },
			{ 120503, "アイテム所持数オーバー" },
			{ 120504, "武将所持数オーバー" },
			{ 120506, "既に受取済み" },
			{ 120507, "BRIDGE接続エラー" },
			{ 120508, "チケット所持数オーバー" },
			{ 120599, "システムエラー" },
			{ 121101, "ポイント不足" },
			{ 121102, "武将所持数上限エラー" },
			{ 121103, "存在しないガチャNoエラー" },
			{ 121104, "BRIDGE接続エラー" },
			{ 121105, "チュートリアル中のガチャ種別ではないガチャエラー（レアガチャ以外のガチャが指定された場合）" },
			{ 121106, "ステップアップガチャのリセット発生" },
			{ 121199, "システムエラー" },
			{ 121301, "仮想通貨不足" },
			{ 121302, "発生しているボーナスはなし" },
			{ 121303, "BRIDGE接続エラー" },
			{ 121401, "存在しないメッセージ" },
			{ 121402, "添付メッセージではない" },
			{ 121403, "既に受取済み" },
			{ 121404, "BRIDGE接続エラー" },
			{ 121499, "システムエラー" },
			{ 130101, "レベルアップに必要な国家ランクに達していない" },
			{ 130102, "レベルアップに必要なゴールドを保持していない" },
			{ 130103, "最大レベルに達しているためレベルアップ開始不可" },
			{ 130104, "既にレベルアップ中" },
			{ 130201, "レベルアップ待ち状態ではない" },
			{ 130202, "レベルアップに必要な仮想通貨を保持していない" },
			{ 130301, "コストオーバー" },
			{ 130302, "武将が重複している" },
			{ 130303, "リーダー武将が設定されていない" },
			{ 130304, "設定可能なパーティー数をオーバーしている" },
			{ 130305, "存在しないユーザー武将インデックスが設定されている" },
			{ 130306, "編成ID異常のため設定不可" },
			{ 130307, "探索編成に設定されているため設定不可" },
			{ 130401, "合成に必要なゴールドが不足している" },
			{ 130402, "存在しないユーザー武将インデックスが設定されている" },
			{ 130403, "武将が重複している" },
			{ 130404, "強化合成に使用する武将が1件も設定されていない" },
			{ 130405, "強化合成に使用する武将がパーティに設定されている" },
			{ 130406, "既にレベルマックスのため強化できない" },
			{ 130407, "強化合成に使用する武将が保護されている" },
			{ 130408, "限界突破専用武将を使用できない（対象がURではないため）" },
			{ 130409, "スキルアップ専用武将を使用できない（スキルを持たない武将のため）" },
			{ 130410, "限界突破専用武将を使用できない（対象が限界突破MAXのため）" },
			{ 130411, "スキルアップ専用武将を使用できない（対象がスキルレベルMAXのため）" },
			{ 130412, "探索編成に設定されているため合成する武将として使用できない" },
			{ 130413, "強化合成の対象武将が探索中のため強化合成できない" },
			{ 130501, "合成に必要なゴールドが不足している" },
			{ 130502, "存在しない武将IDが設定されている" },
			{ 130503, "レベルがMAXになっていない" },
			{ 130504, "進化合成に必要な素材が不足している" },
			{ 130505, "進化先の武将番号が存在しない" },
			{ 130506, "進化対象の武将が探索中のため進化できない" },
			{ 130601, "武具生産に必要なゴールドが不足している" },
			{ 130602, "存在しない武具Noが設定されている" },
			{ 130603, "武具生産に必要な素材が不足している" },
			{ 130604, "レシピを保持していない（＝必要な兵舎レベルに達していない）" },
			{ 130605, "所持枠MAXのため生産不可" },
			{ 130702, "存在しないユーザー武将インデックスが設定されている" },
			{ 130703, "存在しない武具Noが設定されている" },
			{ 130704, "装備する武具を保持していない" },
			{ 130705, "所持枠MAXのため取り外し不可" },
			{ 130706, "装備対象の武将が探索中のため装備できない" },
			{ 130802, "存在しないユーザー武将インデックスが設定されている" },
			{ 130803, "武具を装備していない" },
			{ 130804, "所持枠MAXのため取り外し不可" },
			{ 130805, "装備外し対象の武将が探索中のため装備外しできない" },
			{ 140101, "レベルアップに必要な国家ランクに達していない" },
			{ 140102, "レベルアップに必要なゴールドを保持していない" },
			{ 140103, "最大レベルに達しているためレベルアップ開始不可" },
			{ 140201, "レベルアップ待ち状態ではない" },
			{ 140202, "レベルアップに必要な仮想通貨を保持していない" },
			{ 140301, "存在しない結晶ID" },
			{ 140302, "必要な研究所のレベルに達していない" },
			{ 140304, "アイテム所持枠MAXのため生産不可" },
			{ 140305, "既に生産中" },
			{ 140306, "既に完了したガーディアンまたは素材を受け取っていないまま生産開始しようとした" },
			{ 140307, "ガーディアン所持枠MAXのため生産不可" },
			{ 140401, "生産中ではない" },
			{ 140402, "生産完了に必要な仮想通貨を保持していない" },
			{ 140501, "生産に使用した結晶IDではない" },
			{ 140502, "生産が完了していない" },
			{ 140601, "生産に使用した結晶IDではない" },
			{ 140602, "生産が完了していない" },
			{ 150101, "レベルアップに必要な国家ランクに達していない" },
			{ 150102, "レベルアップに必要なゴールドを保持していない" },
			{ 150103, "最大レベルに達しているためレベルアップ開始不可" },
			{ 150201, "レベルアップ待ち状態ではない" },
			{ 150202, "レベルアップに必要な仮想通貨を保持していない" },
			{ 150301, "コストオーバー" },
			{ 150302, "存在しないユーザーガーディアンインデックスが設定されている" },
			{ 150303, "存在しないユーザー武将インデックスが設定されている" },
			{ 150304, "ガーディアンが2箇所以上に設定されている" },
			{ 150305, "ガーディアンが設定されていない" },
			{ 150306, "武将が重複している" },
			{ 150307, "武将の設定内容が不正" },
			{ 150308, "waveListの内容が不正" },
			{ 150309, "探索編成に含まれているため設定不可" },
			{ 160401, "人口不正エラー" },
			{ 160402, "デッキコストオーバ" },
			{ 160403, "クエストステージが存在しない" },
			{ 160404, "クエストステージが解放されていない" },
			{ 160405, "クエストが解放されていない" },
			{ 160406, "アイテム所持枠オーバ中" },
			{ 160407, "武将の所持枠オーバ中" },
			{ 160408, "パーティ№が存在しない" },
			{ 160409, "指定された助っ人ユーザが存在しない" },
			{ 160410, "既に開始されたバトル" },
			{ 160411, "スタミナ不正エラー" },
			{ 160501, "改竄エラー" },
			{ 160502, "クエストバトル情報が存在しない" },
			{ 160503, "BRIDGE接続エラー" },
			{ 160701, "仮想通貨不足" },
			{ 160702, "コンテニューするバトル情報が存在しない" },
			{ 160703, "BRIDGE接続エラー" },
			{ 160704, "既にコンテニュー済み" },
			{ 160799, "システムエラー" },
			{ 170101, "対戦相手が存在しない" },
			{ 170102, "PvPに必要なVSメダルが不足している" },
			{ 170103, "既にPvPを行っている（ただし、一定期間経過した後もPvPバトル終了通知が来ない場合は強制終了（負け）とする）" },
			{ 170104, "コストがオーバーしているパーティが存在する" },
			{ 170201, "対戦相手が存在しない" },
			{ 170204, "不正なPvP ID" },
			{ 170301, "存在しないPvP ID" },
			{ 170302, "対戦をおこなっていないPvP ID" },
			{ 170303, "対戦結果が不正（チェック方法は要検討）" },
			{ 170304, "既に処理済みのPvP ID" },
			{ 170399, "システムエラー" },
			{ 170801, "ランキングID異常" },
			{ 170802, "ランキングタイプ異常" },
			{ 170803, "フィルタ種別が異常" },
			{ 170804, "取得範囲が異常" },
			{ 170806, "ランキング集計データがない（ランキング開始直後に発生する可能性あり）" },
			{ 171101, "対戦相手が存在しない" },
			{ 171102, "PvPに必要なVSメダルが不足している" },
			{ 171103, "既にPvPを行っている" },
			{ 171104, "コストがオーバーしているパーティが存在する" },
			{ 171301, "PvP IDが不正" },
			{ 171302, "ユーザーIDが不正" },
			{ 180401, "人口所持上限に達しているため購入不可" },
			{ 180402, "仮想通貨不足" },
			{ 180403, "商品ID異常" },
			{ 180404, "BRIDGEエラー" },
			{ 180405, "購入期限切れ" },
			{ 180406, "チケット不足" },
			{ 180601, "VSメダル所持上限に達しているため購入不可" },
			{ 180602, "仮想通貨不足" },
			{ 180603, "商品ID異常" },
			{ 180604, "BRIDGEエラー" },
			{ 180605, "購入期限切れ" },
			{ 180606, "チケット不足" },
			{ 180801, "BOXの拡張上限に達している" },
			{ 180802, "仮想通貨不足" },
			{ 180803, "商品ID異常" },
			{ 180804, "BRIDGEエラー" },
			{ 180805, "購入期限切れ" },
			{ 181201, "仮想通貨不足" },
			{ 181202, "BRIDGEエラー" },
			{ 181203, "人口所持上限に達しているため購入不可" },
			{ 181204, "商品ID異常" },
			{ 181205, "チケット不足" },
			{ 181301, "仮想通貨不足" },
			{ 181302, "BRIDGEエラー" },
			{ 181303, "指定の商品がない" },
			{ 181304, "購入期限切れ" },
			{ 181305, "購入済みの軍略" },
			{ 181501, "スタミナが所持上限に達しているため購入不可" },
			{ 181502, "仮想通貨不足" },
			{ 181503, "商品ID異常" },
			{ 181504, "BRIDGEエラー" },
			{ 181505, "購入期限切れ" },
			{ 181506, "チケット不足" },
			{ 190201, "存在しないユーザーID" },
			{ 190202, "本人のため削除不可" },
			{ 190203, "ステータス異常（申請中）" },
			{ 190204, "ステータス異常（被申請中）" },
			{ 190205, "フレンドでないユーザの削除要請" },
			{ 190301, "存在しないユーザーID" },
			{ 190302, "本人" },
			{ 190303, "ステータス異常（申請中）" },
			{ 190304, "自分のフレンド登録上限に達している" },
			{ 190305, "相手のフレンド登録上限に達している" },
			{ 190306, "フレンド登録済み" },
			{ 190307, "ステータス異常（承認待ちではない）" },
			{ 190308, "更新に失敗（相手）" },
			{ 190309, "更新に失敗（自分）" },
			{ 190401, "存在しないユーザーIDが含まれていたためエラー" },
			{ 190402, "本人が含まれていたためエラー" },
			{ 190403, "すべての却下処理に失敗" },
			{ 190501, "存在しないユーザーID" },
			{ 190502, "本人" },
			{ 190601, "存在しないユーザーID" },
			{ 190602, "本人" },
			{ 190603, "ステータス異常（申請中）" },
			{ 190604, "ステータス異常（被申請中）" },
			{ 190605, "自分のフレンド登録上限に達している" },
			{ 190606, "相手のフレンド登録上限に達している" },
			{ 190607, "フレンド登録済み" },
			{ 200101, "生年月未登録" },
			{ 200102, "課金上限額以内の商品が存在しない" },
			{ 200201, "年齢別課金制限の上限に達している" },
			{ 200202, "DALTALOR BRIDGEのシステムエラー" },
			{ 200203, "商品IDが異常" },
			{ 200204, "OS種別が異常" },
			{ 200205, "仮想通貨保持上限に達している" },
			{ 200206, "商品の購入期限が過ぎている" },
			{ 200301, "DALTALOR BRIDGEのシステムエラー" },
			{ 200302, "トランザクションなしエラー" },
			{ 200303, "BRIDGEエラー(E0102)  " },
			{ 200304, "BRIDGEエラー(E0999)  " },
			{ 200305, "BRIDGEエラー(E3002)  " },
			{ 200306, "BRIDGEエラー(E3101)  " },
			{ 200307, "DB書き込みエラー " },
			{ 200308, "購入済みのため未処理\u3000\u3000" },
			{ 200401, "DALTALOR BRIDGEのシステムエラー" },
			{ 200501, "DALTALOR BRIDGEのシステムエラー" },
			{ 200502, "誕生年月未登録エラー" },
			{ 200601, "DALTALOR BRIDGEのシステムエラー" },
			{ 230201, "探索が存在しないか終了している" },
			{ 230202, "自分が同じ探索場所を探索中" },
			{ 230203, "不正な助っ人が存在する" },
			{ 230204, "指定したパーティーが探索中" },
			{ 230205, "秘境応援人数の上限エラー" },
			{ 230206, "他の秘境を応援中（探索タイプが秘境応援時のみ発生する可能性がある）" },
			{ 230207, "探索を行うための条件を満たしていない" },
			{ 230208, "フレンドポイントが不足している為、成功確率Upできない" },
			{ 230209, "パーティコスト上限オーバーの為、探索不可" },
			{ 230210, "パーティに編成された武将が不正" },
			{ 230211, "アイテム所持枠オーバーの為、探索不可" },
			{ 230212, "武将所持枠オーバーの為、探索不可" },
			{ 230213, "イベントが終了している" },
			{ 230301, "指定した探索が存在しないか終了済み" },
			{ 230302, "探索が完了していない" },
			{ 230303, "BRIDGE接続エラー" },
			{ 230304, "協力時秘境探索協力時、ホストの探索が完了していないため、ゲストの探索を完了できない" },
			{ 230401, "存在しないユーザーID" },
			{ 230402, "本人" },
			{ 230403, "該当の探索が存在しない、もしくは終了している" },
			{ 230404, "すでに協力済み" },
			{ 230405, "チュートリアル未完了" },
			{ 230406, "該当の秘境が終了している" },
			{ 230501, "該当の探索が存在しない" },
			{ 230502, "該当の探索が完了している" },
			{ 230503, "聖霊石が不足している" },
			{ 230504, "BRIDGE接続エラー" },
			{ 230601, "コストオーバー" },
			{ 230602, "part設定不備" },
			{ 230603, "武将を他で使用している為、使用不可" },
			{ 230604, "パラメータ不正（探索タイプ不正）" },
			{ 230605, "探索中の為、設定不可" },
			{ 230801, "コストオーバー" },
			{ 230802, "part設定不備" },
			{ 230803, "武将を他で使用している為、使用不可" },
			{ 230804, "パラメータ不正（探索タイプ不正）" },
			{ 230805, "すでにチュートリアル完了済み" },
			{ 240101, "期間中のボス討伐イベントが存在しない" },
			{ 240201, "ボスが存在しない" },
			{ 240202, "ボス討伐済み" },
			{ 240203, "VSメダル不足" },
			{ 240204, "デッキコストオーバ" },
			{ 240205, "アイテム所持枠オーバ中" },
			{ 240206, "武将の所持枠オーバ中" },
			{ 240207, "パーティ№が存在しない" },
			{ 240208, "既に開始されたバトル" },
			{ 240301, "改竄エラー" },
			{ 240302, "バトル情報が存在しない" },
			{ 240303, "BRIDGE接続エラー" }
		};

		/// <summary>
		/// Exposes the whole parsed response, the same dictionary the getResponseKey helpers read.
		/// Callers get the live reference, not a copy.
		/// </summary>
		public static Dictionary<string, object> RootJson
		{
			get
			{
				return jsonDict;
			}
		}

		/// <summary>
		/// Returns mCookie. After Initialize it is empty, not null.
		/// </summary>
		public static string CookieString
		{
			get
			{
				return mCookie;
			}
		}

		public static string ResponseHeader
		{
			get
			{
				return responseHeader;
			}
		}

		/// <summary>
		/// Same value as getResult(). For the code recorded by setError, use ErrorResult.
		/// </summary>
		public static int ErrCode
		{
			get
			{
				return result;
			}
		}

		public static string ResponseMessage
		{
			get
			{
				return responseMessage;
			}
		}

		public static string ErrorDetail
		{
			get
			{
				return errorDetail;
			}
		}

		/// <summary>
		/// Returns responseErrno, which setError writes and Initialize zeroes. This is a different
		/// field from the one ErrCode returns.
		/// </summary>
		public static int ErrorResult
		{
			get
			{
				return responseErrno;
			}
		}

		/// <summary>
		/// Returns the response text field (mResponceData). Initialize resets it to empty.
		/// </summary>
		public static string RespMessage
		{
			get
			{
				return mResponceData;
			}
		}

		/// <summary>
		/// Returns the stored array itself, so a caller that writes into it changes what later
		/// readers see. It is null after Initialize.
		/// </summary>
		public static byte[] RespMessageBytes
		{
			get
			{
				return responseBytes;
			}
		}

		/// <summary>
		/// Sends UUID, deviceType 2 (the same number the ostype header carries) and the native
		/// token to the session host. It uses the POST overload with no header argument, so
		/// getHeaders never runs: the nonce is not restamped and a pending isRetry flag stays set
		/// for the next API request.
		/// </summary>
		public static void getNativeSessionID(MonoBehaviour mono, string UUID, string nativeToken)
		{
			Dictionary<string, object> data = new Dictionary<string, object>
			{
				{ "UUID", UUID },
				{ "deviceType", 2 },
				{ "nativeToken", nativeToken }
			};
			mono.StartCoroutine(POST(NativeSessionBase + "gateway.native.session.create", data));
		}

		/// <summary>
		/// Duplicate accessor for result, kept next to ErrCode. Both read the same field.
		/// </summary>
		public static int getResult()
		{
			return result;
		}

		/// <summary>
		/// int.Parse throws ArgumentNullException if Initialize has never run, because the field is
		/// still null, and FormatException for non-numeric text. After Initialize it returns 0.
		/// </summary>
		public static int getAppVerStatus()
		{
			return int.Parse(mAppVerStatus);
		}

		/// <summary>
		/// Same parse rules as getAppVerStatus, applied to mResVerStatus.
		/// </summary>
		public static int getResVerStatus()
		{
			return int.Parse(mResVerStatus);
		}

		/// <summary>
		/// Affects only the next getHeaders call, which resends the previous nonce and clears the
		/// flag again.
		/// </summary>
		public static void setRetry(bool retry)
		{
			isRetry = retry;
		}

		/// <summary>
		/// This and the following getResponseKey helpers hand jsonDict and the key or path straight
		/// to the matching JSONSupport getter. How a path is resolved, and what comes back for a
		/// missing node or a null jsonDict, is up to JSONSupport.
		/// </summary>
		public static double getResponseKeyDouble(string nodename)
		{
			return JSONSupport.getDouble(jsonDict, nodename);
		}

		public static float getResponseKeyFloat(string nodename)
		{
			return JSONSupport.getFloat(jsonDict, nodename);
		}

		public static long getResponseKeyLong(string nodename)
		{
			return JSONSupport.getLong(jsonDict, nodename);
		}

		public static int getResponseKeyInt(string nodename)
		{
			return JSONSupport.getInt(jsonDict, nodename);
		}

		public static bool getResponseKeyBool(string path)
		{
			return JSONSupport.getBool(jsonDict, path);
		}

		public static string getResponseKeyString(string nodename)
		{
			return JSONSupport.getString(jsonDict, nodename);
		}

		public static List<object> getResponseKeyList(string path)
		{
			return JSONSupport.getList(jsonDict, path);
		}

		/// <summary>
		/// Returns the manager flags, base URLs, tokens, version statuses and all response fields
		/// to their start values, and loads resVersion from saved data. The headers dictionary and
		/// currUnixMSec are left alone, so the locale, user agent and pass code captured earlier
		/// stay in place.
		/// </summary>
		public static void Initialize()
		{
			Debug.Log("WebAPI.Initialize");
			// Resets the shared ManagerBase completion and error state, so earlier failures do not
			// carry over.
			ManagerBase<WebAPI>.mDone = false;
			ManagerBase<WebAPI>.mError = false;
			ManagerBase<WebAPI>.mErrorCode = 0;
			APIBase = "http://api-host.example/game-api/";
			APISSLBase = "https://api-host.example/game-api/";
			NativeSessionBase = "https://session-host.example/native/session/";
			// Loads the stored resource version, so the first request's resversion header reflects
			// it without any other setup.
			resVersion = Save.getResVer();
			pushToken = string.Empty;
			mAccessToken = string.Empty;
			pNativeToken = string.Empty;
			mCookie = string.Empty;
			jsonDict = null;
			responseHeader = string.Empty;
			responseBytes = null;
			mResponceData = string.Empty;
			// "0", not empty, so that getAppVerStatus can parse it and the TYPE1 hash gets a
			// numeric field.
			mAppVerStatus = "0";
			mResVerStatus = "0";
			result = 0;
			responseMessage = string.Empty;
			errorDetail = string.Empty;
			responseErrno = 0;
			isRetry = false;
		}

		/// <summary>
		/// Restamps the shared header dictionary for one request and returns that same instance.
		/// The nonce is the current Unix millisecond time cast to int, while apptime keeps the full
		/// long value, so the two headers can differ. On a retry the stored nonce is reused and
		/// only apptime changes. Because every request method calls this before POST, the headers
		/// are stamped when the method is called.
		/// </summary>
		private static Dictionary<string, string> getHeaders()
		{
			long num = Common.GetUnixTimeMSecNow();
			if (isRetry)
			{
				// Clears the flag before reusing the nonce, so only one request repeats it. Later
				// calls go back to fresh nonces.
				isRetry = false;
				headers["X-MUGENAI-nonce"] = currUnixMSec;
			}
			else
			{
				// Stores the new nonce in currUnixMSec as it writes the header, so a later
				// setRetry(true) can resend exactly this value.
				headers["X-MUGENAI-nonce"] = (currUnixMSec = ((int)num).ToString());
			}
			// Refreshed on retries as well, so a retried request repeats its nonce but carries a
			// new time.
			headers["X-MUGENAI-apptime"] = num.ToString();
			// The access token may have changed since the last request, for example after a token
			// request, so it is copied into the header every time.
			headers["X-MUGENAI-accesstoken"] = mAccessToken;
			headers["X-MUGENAI-resversion"] = resVersion.ToString();
			return headers;
		}

		/// <summary>
		/// Builds a comma-joined string: the salt, the native and access tokens (for non-bootstrap
		/// names), then the nonce, app version, resource version, OS type, request name, locale,
		/// psession and apptime. The two types finish it differently, and both end with two SHA256
		/// passes. Example with nonce "1000": TYPE2 hashes the string plus the JSON, appends
		/// "1000", then hashes again. TYPE1 also adds both version statuses, appends "1007", then
		/// hashes again.
		/// </summary>
		private static string makeHash(bool isType2, string requestJson)
		{
			string text = string.Empty;
			string text2 = string.Empty;
			// Reads whatever request name is in the shared headers at this moment. The name must
			// be set for the current request before hashing, or the token skip test and the hashed
			// name will belong to another request.
			string text3 = headers["X-MUGENAI-requestname"];
			string text4 = text + "HASH_SALT_PLACEHOLDER,";
			// Same three names that getAPICryptLevel classes as TYPE1. For them the token fields
			// are left out entirely. For every other name both tokens are included, and empty
			// tokens still add ",," to the string.
			if (text3 != "makeUserAcnt" && text3 != "getAccessToken" && text3 != "getResListFileURL")
			{
				text4 = text4 + pNativeToken + ",";
				text4 = text4 + mAccessToken + ",";
			}
			text4 = text4 + headers["X-MUGENAI-nonce"] + ",";
			text4 = text4 + headers["X-MUGENAI-appversion"] + ",";
			text4 = text4 + headers["X-MUGENAI-resversion"] + ",";
			text4 = text4 + headers["X-MUGENAI-ostype"] + ",";
			text4 = text4 + headers["X-MUGENAI-requestname"] + ",";
			text4 = text4 + headers["X-MUGENAI-locale"] + ",";
			text4 = text4 + headers["X-MUGENAI-psession"] + ",";
			text4 = text4 + headers["X-MUGENAI-apptime"] + ",";
			// isType2 adds only the request JSON after apptime, and appends the nonce text
			// unchanged before the outer hash.
			if (isType2)
			{
				text4 += requestJson;
				text2 = Encryption.SHA256Encode(text4) + headers["X-MUGENAI-nonce"];
			}
			else
			{
				// The TYPE1 path inserts the app and resource version statuses before the JSON.
				// They are "0" right after Initialize.
				text4 = text4 + mAppVerStatus + ",";
				text4 = text4 + mResVerStatus + ",";
				text4 += requestJson;
				// Parses the nonce header as an int, so a nonce that is not numeric throws
				// FormatException here. The result is the nonce plus 7; for example "1000" becomes
				// 1007, which is appended as decimal text.
				int num = int.Parse(headers["X-MUGENAI-nonce"]) + 7;
				text2 = Encryption.SHA256Encode(text4) + num;
			}
			// Second pass over the first digest joined with the nonce-derived suffix. The output
			// of this pass is the hash returned.
			text2 = Encryption.SHA256Encode(text2);
			return text2;
		}

		/// <summary>
		/// Classifies a URL by plain substring tests. For example, ".../game-api/getUUID" under the
		/// https base is SSL, ".../game-api/getAccessToken" under the http base is TYPE1,
		/// ".../game-api/getQuestList" is TYPE2, and a native session URL is NONE. The http base is
		/// not a substring of the https base, so neither test captures the other's URLs.
		/// </summary>
		private static APICRYPTLEVEL getAPICryptLevel(string url)
		{
			if (url.Contains(APISSLBase))
			{
				return APICRYPTLEVEL.SSL;
			}
			if (url.Contains(APIBase))
			{
				// Path.GetFileName returns the text after the last '/', which for these URLs is
				// the request name on its own.
				string fileName = Path.GetFileName(url);
				if (fileName == "makeUserAcnt" || fileName == "getAccessToken" || fileName == "getResListFileURL")
				{
					return APICRYPTLEVEL.TYPE1;
				}
				return APICRYPTLEVEL.TYPE2;
			}
			return APICRYPTLEVEL.NONE;
		}

		/// <summary>
		/// Starts a GET on any URL the caller gives. No headers are built and no nonce is consumed.
		/// </summary>
		public static void getDownloadFile(MonoBehaviour mono, string url)
		{
			mono.StartCoroutine(GET(url));
		}

		/// <summary>
		/// Raises the shared manager error flag, and writes the same code to both the manager's
		/// mErrorCode and responseErrno, which ErrorResult reads.
		/// </summary>
		public static void setError(int _errcode)
		{
			ManagerBase<WebAPI>.mError = true;
			ManagerBase<WebAPI>.mErrorCode = (responseErrno = _errcode);
		}

		/// <summary>
		/// Deletes the saved PassCode entry first, then reads Common.PassCode back into the
		/// psession header. Without this call the header keeps the value captured when the type was
		/// initialised. The hash uses this header, so the two stay in step.
		/// </summary>
		public static void UpdatePassCode()
		{
			Save.clrKV("PassCode");
			headers["X-MUGENAI-psession"] = Common.PassCode;
		}

		/// <summary>
		/// Like every parameterless request in this class, it posts the shared requestData2 body to
		/// APIBase plus the request name. Any network failure or server error is left to POST and
		/// the response fields.
		/// </summary>
		public static void getHelperList(MonoBehaviour mono)
		{
			mono.StartCoroutine(POST(APIBase + "getHelperList", requestData2, getHeaders()));
		}

		public static void getQuestList(MonoBehaviour mono)
		{
			mono.StartCoroutine(POST(APIBase + "getQuestList", requestData2, getHeaders()));
		}

		/// <summary>
		/// Sends the quest, party and helper troop fields under the keys the server expects.
		/// uTroopsIdx is a long, while the other ids are ints.
		/// </summary>
		public static void startBattle(MonoBehaviour mono, int questType, int questNo, int stageNo, int partyNo, int helperPublicUserId, long uTroopsIdx, int troopsNo, int troopsLvl, int troopsSpSkillLvl, int troopsWeaponNo, int limitBreakCnt)
		{
			Dictionary<string, object> value = new Dictionary<string, object>
			{
				{ "questType", questType },
				{ "questNo", questNo },
				{ "stageNo", stageNo },
				{ "partyNo", partyNo },
				{ "helperPublicUserId", helperPublicUserId },
				{ "uTroopsIdx", uTroopsIdx },
				{ "troopsNo", troopsNo },
				{ "troopsLvl", troopsLvl },
				{ "troopsSpSkillLvl", troopsSpSkillLvl },
				{ "troopsWeaponNo", troopsWeaponNo },
				{ "limitBreakCnt", limitBreakCnt }
			};
			mono.StartCoroutine(POST(APIBase + "startBattle", value, getHeaders()));
		}

		/// <summary>
		/// Posts the caller's dictionary unchanged. The end-of-battle field layout is built by the
		/// caller.
		/// </summary>
		public static void endBattle(MonoBehaviour mono, Dictionary<string, object> body)
		{
			mono.StartCoroutine(POST(APIBase + "endBattle", body, getHeaders()));
		}

		public static void continueBattle(MonoBehaviour mono, int continueNum)
		{
			Dictionary<string, object> value = new Dictionary<string, object> { { "continueNum", continueNum } };
			mono.StartCoroutine(POST(APIBase + "continueBattle", value, getHeaders()));
		}

		public static void setLobirecStatus(MonoBehaviour mono, int recType)
		{
			Dictionary<string, object> value = new Dictionary<string, object> { { "recType", recType } };
			mono.StartCoroutine(POST(APIBase + "setLobirecStatus", value, getHeaders()));
		}

		public static void matchPvpPlayer(MonoBehaviour mono)
		{
			mono.StartCoroutine(POST(APIBase + "matchPvpPlayer", requestData2, getHeaders()));
		}

		/// <summary>
		/// The long argument is sent under the key "pvpId", spelled with a lowercase d.
		/// </summary>
		public static void matchPvpPlayerNext(MonoBehaviour mono, long pvpID)
		{
			Dictionary<string, object> value = new Dictionary<string, object> { { "pvpId", pvpID } };
			mono.StartCoroutine(POST(APIBase + "matchPvpPlayerNext", value, getHeaders()));
		}

		public static void endPvpBattle(MonoBehaviour mono, Dictionary<string, object> body)
		{
			mono.StartCoroutine(POST(APIBase + "endPvpBattle", body, getHeaders()));
		}

		/// <summary>
		/// publicId is sent as "publicUserId" and type as "strategyType".
		/// </summary>
		public static void ntcStrategy(MonoBehaviour mono, long pvpId, int publicId, int type)
		{
			Dictionary<string, object> value = new Dictionary<string, object>
			{
				{ "pvpId", pvpId },
				{ "publicUserId", publicId },
				{ "strategyType", type }
			};
			mono.StartCoroutine(POST(APIBase + "ntcStrategy", value, getHeaders()));
		}

		public static void getPvpHist(MonoBehaviour mono)
		{
			mono.StartCoroutine(POST(APIBase + "getPvpHist", requestData2, getHeaders()));
		}

		public static void getPvpReplayData(MonoBehaviour mono, long pvpId)
		{
			Dictionary<string, object> value = new Dictionary<string, object> { { "pvpId", pvpId } };
			mono.StartCoroutine(POST(APIBase + "getPvpReplayData", value, getHeaders()));
		}

		public static void getPvpRanking(MonoBehaviour mono)
		{
			mono.StartCoroutine(POST(APIBase + "getPvpRanking", requestData2, getHeaders()));
		}

		/// <summary>
		/// All eight paging and filter values are passed through without checks. Range errors come
		/// back from the server as the 1708xx codes.
		/// </summary>
		public static void getPvpRankingDetail(MonoBehaviour mono, int rankingId, int rankingType, int rankFilterId, int fetchType, int filterType, int filterId, int startIdx, int paging)
		{
			Dictionary<string, object> value = new Dictionary<string, object>
			{
				{ "rankingId", rankingId },
				{ "rankingType", rankingType },
				{ "rankFilterId", rankFilterId },
				{ "fetchType", fetchType },
				{ "filterType", filterType },
				{ "filterId", filterId },
				{ "startIdx", startIdx },
				{ "paging", paging }
			};
			mono.StartCoroutine(POST(APIBase + "getPvpRankingDetail", value, getHeaders()));
		}

		/// <summary>
		/// The argument is sent as "pvpType".
		/// </summary>
		public static void setPvpStatus(MonoBehaviour mono, int type)
		{
			Dictionary<string, object> value = new Dictionary<string, object> { { "pvpType", type } };
			mono.StartCoroutine(POST(APIBase + "setPvpStatus", value, getHeaders()));
		}

		public static void makeInitGuardian(MonoBehaviour mono)
		{
			mono.StartCoroutine(POST(APIBase + "makeInitGuardian", requestData2, getHeaders()));
		}

		public static void setPvpTutorialDone(MonoBehaviour mono, Dictionary<string, object> body)
		{
			mono.StartCoroutine(POST(APIBase + "setPvpTutorialDone", body, getHeaders()));
		}

		public static void getPvpPlayerList(MonoBehaviour mono)
		{
			mono.StartCoroutine(POST(APIBase + "getPvpPlayerList", requestData2, getHeaders()));
		}

		public static void cancelPvpBattle(MonoBehaviour mono)
		{
			mono.StartCoroutine(POST(APIBase + "cancelPvpBattle", requestData2, getHeaders()));
		}

		public static void startPvpBattle(MonoBehaviour mono, long pvpId, int publicId)
		{
			Dictionary<string, object> value = new Dictionary<string, object>
			{
				{ "pvpId", pvpId },
				{ "publicUserId", publicId }
			};
			mono.StartCoroutine(POST(APIBase + "startPvpBattle", value, getHeaders()));
		}

		/// <summary>
		/// Sends resType only. The list comes back through the shared response state like any other
		/// request.
		/// </summary>
		public static void getManageResourceList(MonoBehaviour mono, int resType)
		{
			Dictionary<string, object> value = new Dictionary<string, object> { { "resType", resType } };
			mono.StartCoroutine(POST(APIBase + "getManageResourceList", value, getHeaders()));
		}

		/// <summary>
		/// Looks up a code in errorTable and falls back to "Unknown error" when the key is missing.
		/// For example, 990106 returns its session-expired text, 990113 returns an empty string
		/// because the entry exists, and 123 returns "Unknown error". An int argument is boxed, and
		/// the boxed key matches by value.
		/// </summary>
		public static string getErrorString(int _errno)
		{
			string empty = string.Empty;
			empty = "Unknown error";
			if (errorTable[_errno] != null)
			{
				empty = errorTable[_errno].ToString();
			}
			return empty;
		}

		public static void startLvlUpBarracks(MonoBehaviour mono)
		{
			mono.StartCoroutine(POST(APIBase + "startLvlUpBarracks", requestData2, getHeaders()));
		}

		public static void skipLvlUpBarracks(MonoBehaviour mono)
		{
			mono.StartCoroutine(POST(APIBase + "skipLvlUpBarracks", requestData2, getHeaders()));
		}

		/// <summary>
		/// Builds one partyList element for setOffenseParty, setExploreParty or
		/// setExploreTutorialDone. The leader and four sub slots are user troop indices stored as
		/// longs.
		/// </summary>
		public static Dictionary<string, object> makePartyItem(int partyId, long leader, long sub1, long sub2, long sub3, long sub4)
		{
			Dictionary<string, object> dictionary = new Dictionary<string, object>
			{
				{ "partyId", partyId },
				{ "leaderUTroopsIdx", leader },
				{ "subUTroopsIdx1", sub1 },
				{ "subUTroopsIdx2", sub2 },
				{ "subUTroopsIdx3", sub3 },
				{ "subUTroopsIdx4", sub4 }
			};
			return dictionary;
		}

		/// <summary>
		/// partyListCnt comes from the list itself, so the count always matches the list sent. A
		/// null partyList throws NullReferenceException before any request starts.
		/// </summary>
		public static void setOffenseParty(MonoBehaviour mono, List<object> partyList, int mainPartyNo)
		{
			Dictionary<string, object> value = new Dictionary<string, object>
			{
				{ "partyListCnt", partyList.Count },
				{ "partyList", partyList },
				{ "mainPartyNo", mainPartyNo }
			};
			mono.StartCoroutine(POST(APIBase + "setOffenseParty", value, getHeaders()));
		}

		/// <summary>
		/// Always sends exactly five keys, useUTroopsIdx1 to useUTroopsIdx5, and fills unused slots
		/// with null. For example, subParam [10, 20] sends 10 and 20 in slots 1 and 2 and null in
		/// slots 3 to 5. Entries past the fifth are dropped.
		/// </summary>
		public static void synthTroops(MonoBehaviour mono, long targetId, List<long> subParam)
		{
			Dictionary<string, object> dictionary = new Dictionary<string, object> { { "targetUTroopsIdx", targetId } };
			for (int i = 0; i < 5; i++)
			{
				if (i < subParam.Count)
				{
					dictionary["useUTroopsIdx" + (i + 1)] = subParam[i];
				}
				else
				{
					dictionary["useUTroopsIdx" + (i + 1)] = null;
				}
			}
			mono.StartCoroutine(POST(APIBase + "synthTroops", dictionary, getHeaders()));
		}

		/// <summary>
		/// Sends only the target troop index. Evolution requirements are checked by the server
		/// (1305xx codes).
		/// </summary>
		public static void evoTroops(MonoBehaviour mono, long targetId)
		{
			Dictionary<string, object> value = new Dictionary<string, object> { { "targetUTroopsIdx", targetId } };
			mono.StartCoroutine(POST(APIBase + "evoTroops", value, getHeaders()));
		}

		public static void genWeapon(MonoBehaviour mono, int weaponNo)
		{
			Dictionary<string, object> value = new Dictionary<string, object> { { "weaponNo", weaponNo } };
			mono.StartCoroutine(POST(APIBase + "genWeapon", value, getHeaders()));
		}

		public static void setWeapon(MonoBehaviour mono, long uTroopsIdx, int weaponNo)
		{
			Dictionary<string, object> value = new Dictionary<string, object>
			{
				{ "uTroopsIdx", uTroopsIdx },
				{ "weaponNo", weaponNo }
			};
			mono.StartCoroutine(POST(APIBase + "setWeapon", value, getHeaders()));
		}

		public static void unsetWeapon(MonoBehaviour mono, long uTroopsIdx)
		{
			Dictionary<string, object> value = new Dictionary<string, object> { { "uTroopsIdx", uTroopsIdx } };
			mono.StartCoroutine(POST(APIBase + "unsetWeapon", value, getHeaders()));
		}

		public static void startLvlUpDefense(MonoBehaviour mono)
		{
			mono.StartCoroutine(POST(APIBase + "startLvlUpDefense", requestData2, getHeaders()));
		}

		public static void skipLvlUpDefense(MonoBehaviour mono)
		{
			mono.StartCoroutine(POST(APIBase + "skipLvlUpDefense", requestData2, getHeaders()));
		}

		/// <summary>
		/// Builds one waveList element for setDefenseParty. Unlike makePartyItem, the five troop
		/// indices here are ints.
		/// </summary>
		public static Dictionary<string, object> makeWaveItem(int type, int u1, int u2, int u3, int u4, int u5)
		{
			Dictionary<string, object> dictionary = new Dictionary<string, object>
			{
				{ "type", type },
				{ "uTroopsIdx1", u1 },
				{ "uTroopsIdx2", u2 },
				{ "uTroopsIdx3", u3 },
				{ "uTroopsIdx4", u4 },
				{ "uTroopsIdx5", u5 }
			};
			return dictionary;
		}

		/// <summary>
		/// waveListCnt is taken from the list, which must not be null.
		/// </summary>
		public static void setDefenseParty(MonoBehaviour mono, List<object> waveList)
		{
			Dictionary<string, object> value = new Dictionary<string, object>
			{
				{ "waveListCnt", waveList.Count },
				{ "waveList", waveList }
			};
			mono.StartCoroutine(POST(APIBase + "setDefenseParty", value, getHeaders()));
		}

		public static void getExploreList(MonoBehaviour mono)
		{
			mono.StartCoroutine(POST(APIBase + "getExploreList", requestData2, getHeaders()));
		}

		/// <summary>
		/// A null helperList is allowed: the request then sends a helperListCnt of 0 and a null
		/// helperList.
		/// </summary>
		public static void startExplore(MonoBehaviour mono, int exploreType, int exploreId, int exploreSpotId, long exploreIdx, int partyNo, int isSuccessRateUp, List<object> helperList, int eventNo)
		{
			Dictionary<string, object> value = new Dictionary<string, object>
			{
				{ "exploreType", exploreType },
				{ "exploreId", exploreId },
				{ "exploreSpotId", exploreSpotId },
				{ "exploreIdx", exploreIdx },
				{ "partyNo", partyNo },
				{ "isSuccessRateUp", isSuccessRateUp },
				{
					"helperListCnt",
					(helperList != null) ? helperList.Count : 0
				},
				{ "helperList", helperList },
				{ "eventNo", eventNo }
			};
			mono.StartCoroutine(POST(APIBase + "startExplore", value, getHeaders()));
		}

		public static void endExplore(MonoBehaviour mono, int exploreType, int exploreId, int exploreSpotId, long exploreIdx)
		{
			Dictionary<string, object> value = new Dictionary<string, object>
			{
				{ "exploreType", exploreType },
				{ "exploreId", exploreId },
				{ "exploreSpotId", exploreSpotId },
				{ "exploreIdx", exploreIdx }
			};
			mono.StartCoroutine(POST(APIBase + "endExplore", value, getHeaders()));
		}

		/// <summary>
		/// abyssId is sent under the "exploreId" key. No exploreType is included, unlike the other
		/// explore calls.
		/// </summary>
		public static void setExploreSupport(MonoBehaviour mono, int abyssId, int exploreSpotId, long exploreIdx, int publicUserId, int callType)
		{
			Dictionary<string, object> value = new Dictionary<string, object>
			{
				{ "exploreId", abyssId },
				{ "exploreSpotId", exploreSpotId },
				{ "exploreIdx", exploreIdx },
				{ "publicUserId", publicUserId },
				{ "callType", callType }
			};
			mono.StartCoroutine(POST(APIBase + "setExploreSupport", value, getHeaders()));
		}

		/// <summary>
		/// Same four identifying fields as endExplore and cancelExplore. Only the request name
		/// differs.
		/// </summary>
		public static void skipExplore(MonoBehaviour mono, int exploreType, int exploreId, int exploreSpotId, long exploreIdx)
		{
			Dictionary<string, object> value = new Dictionary<string, object>
			{
				{ "exploreType", exploreType },
				{ "exploreId", exploreId },
				{ "exploreSpotId", exploreSpotId },
				{ "exploreIdx", exploreIdx }
			};
			mono.StartCoroutine(POST(APIBase + "skipExplore", value, getHeaders()));
		}

		public static void setExploreParty(MonoBehaviour mono, List<object> partyList, int mainPartyNo)
		{
			Dictionary<string, object> value = new Dictionary<string, object>
			{
				{ "partyListCnt", partyList.Count },
				{ "partyList", partyList },
				{ "mainPartyNo", mainPartyNo }
			};
			mono.StartCoroutine(POST(APIBase + "setExploreParty", value, getHeaders()));
		}

		public static void getExploreHelperList(MonoBehaviour mono)
		{
			mono.StartCoroutine(POST(APIBase + "getExploreHelperList", requestData2, getHeaders()));
		}

		/// <summary>
		/// Same party payload as setExploreParty, plus exploreType.
		/// </summary>
		public static void setExploreTutorialDone(MonoBehaviour mono, List<object> partyList, int mainPartyNo, int exploreType)
		{
			Dictionary<string, object> value = new Dictionary<string, object>
			{
				{ "partyListCnt", partyList.Count },
				{ "partyList", partyList },
				{ "mainPartyNo", mainPartyNo },
				{ "exploreType", exploreType }
			};
			mono.StartCoroutine(POST(APIBase + "setExploreTutorialDone", value, getHeaders()));
		}

		public static void cancelExplore(MonoBehaviour mono, int exploreType, int exploreId, int exploreSpotId, long exploreIdx)
		{
			Dictionary<string, object> value = new Dictionary<string, object>
			{
				{ "exploreType", exploreType },
				{ "exploreId", exploreId },
				{ "exploreSpotId", exploreSpotId },
				{ "exploreIdx", exploreIdx }
			};
			mono.StartCoroutine(POST(APIBase + "cancelExplore", value, getHeaders()));
		}

		public static void getFriendList(MonoBehaviour mono)
		{
			mono.StartCoroutine(POST(APIBase + "getFriendList", requestData2, getHeaders()));
		}

		public static void deleteFriend(MonoBehaviour mono, int publicId)
		{
			Dictionary<string, object> value = new Dictionary<string, object> { { "publicUserId", publicId } };
			mono.StartCoroutine(POST(APIBase + "deleteFriend", value, getHeaders()));
		}

		public static void acceptFriend(MonoBehaviour mono, int publicId)
		{
			Dictionary<string, object> value = new Dictionary<string, object> { { "publicUserId", publicId } };
			mono.StartCoroutine(POST(APIBase + "acceptFriend", value, getHeaders()));
		}

		/// <summary>
		/// Sends the id list with its count. A null list throws before any request starts.
		/// </summary>
		public static void rejectFriend(MonoBehaviour mono, List<int> publicIdList)
		{
			Dictionary<string, object> value = new Dictionary<string, object>
			{
				{ "publicUserIdListCnt", publicIdList.Count },
				{ "publicUserIdList", publicIdList }
			};
			mono.StartCoroutine(POST(APIBase + "rejectFriend", value, getHeaders()));
		}

		/// <summary>
		/// Despite the parameter name, the value goes out under "publicUserId", the same as in
		/// applyFriend.
		/// </summary>
		public static void searchFriend(MonoBehaviour mono, int publicIdCharaNum)
		{
			Dictionary<string, object> value = new Dictionary<string, object> { { "publicUserId", publicIdCharaNum } };
			mono.StartCoroutine(POST(APIBase + "searchFriend", value, getHeaders()));
		}

		public static void applyFriend(MonoBehaviour mono, int publicIdCharaNum)
		{
			Dictionary<string, object> value = new Dictionary<string, object> { { "publicUserId", publicIdCharaNum } };
			mono.StartCoroutine(POST(APIBase + "applyFriend", value, getHeaders()));
		}

		/// <summary>
		/// The argument is sent as "type".
		/// </summary>
		public static void setStatusFriend(MonoBehaviour mono, int type)
		{
			Dictionary<string, object> value = new Dictionary<string, object> { { "type", type } };
			mono.StartCoroutine(POST(APIBase + "setStatusFriend", value, getHeaders()));
		}

		/// <summary>
		/// Builds one sellList element for sell. All four fields are always present, even those
		/// that do not apply to the item kind.
		/// </summary>
		public static Dictionary<string, object> makeSellItem(long sellNo, int weaponGrade, int crystalLvl, int sellCnt)
		{
			Dictionary<string, object> value = new Dictionary<string, object>
			{
				{ "sellNo", sellNo },
				{ "weaponGrade", weaponGrade },
				{ "crystalLvl", crystalLvl },
				{ "sellCnt", sellCnt }
			};
			return value;
		}

		/// <summary>
		/// sellListCnt is derived from the list, so a null list throws before any request starts.
		/// </summary>
		public static void sell(MonoBehaviour mono, int type, List<object> param)
		{
			Dictionary<string, object> value = new Dictionary<string, object>
			{
				{ "sellType", type },
				{ "sellListCnt", param.Count },
				{ "sellList", param }
			};
			mono.StartCoroutine(POST(APIBase + "sell", value, getHeaders()));
		}

		/// <summary>
		/// type is sent as "protectType" and the index as "protectNo".
		/// </summary>
		public static void protect(MonoBehaviour mono, int type, long objindex)
		{
			Dictionary<string, object> value = new Dictionary<string, object>
			{
				{ "protectType", type },
				{ "protectNo", objindex }
			};
			mono.StartCoroutine(POST(APIBase + "protect", value, getHeaders()));
		}

		public static void getMessage(MonoBehaviour mono)
		{
			mono.StartCoroutine(POST(APIBase + "getMessage", requestData2, getHeaders()));
		}

		/// <summary>
		/// Sends read and new message numbers as two separate lists, each with its own count. Both
		/// lists must be non-null.
		/// </summary>
		public static void setMessageRead(MonoBehaviour mono, List<long> readtext, List<long> newList)
		{
			Dictionary<string, object> value = new Dictionary<string, object>
			{
				{ "messageReadNoListCnt", readtext.Count },
				{ "messageReadNoList", readtext },
				{ "messageNewNoListCnt", newList.Count },
				{ "messageNewNoList", newList }
			};
			mono.StartCoroutine(POST(APIBase + "setMessageRead", value, getHeaders()));
		}

		public static void getMessageAppendData(MonoBehaviour mono, long no)
		{
			Dictionary<string, object> value = new Dictionary<string, object> { { "messageNo", no } };
			mono.StartCoroutine(POST(APIBase + "getMessageAppendData", value, getHeaders()));
		}

		/// <summary>
		/// Sends the message numbers with their count. An empty list sends a count of 0 and an
		/// empty list.
		/// </summary>
		public static void getAllMessageAppendData(MonoBehaviour mono, List<long> _messageNoList)
		{
			Dictionary<string, object> value = new Dictionary<string, object>
			{
				{ "messageNoListCnt", _messageNoList.Count },
				{ "messageNoList", _messageNoList }
			};
			mono.StartCoroutine(POST(APIBase + "getAllMessageAppendData", value, getHeaders()));
		}

		public static void deleteMessage(MonoBehaviour mono, List<long> _readList)
		{
			Dictionary<string, object> value = new Dictionary<string, object>
			{
				{ "messageNoListCnt", _readList.Count },
				{ "messageNoList", _readList }
			};
			mono.StartCoroutine(POST(APIBase + "deleteMessage", value, getHeaders()));
		}

		public static void getGachaList(MonoBehaviour mono)
		{
			mono.StartCoroutine(POST(APIBase + "getGachaList", requestData2, getHeaders()));
		}

		/// <summary>
		/// cnt is sent as "turnCnt".
		/// </summary>
		public static void turnGacha(MonoBehaviour mono, int gachaNo, int turnType, int cnt)
		{
			Dictionary<string, object> value = new Dictionary<string, object>
			{
				{ "gachaNo", gachaNo },
				{ "turnType", turnType },
				{ "turnCnt", cnt }
			};
			mono.StartCoroutine(POST(APIBase + "turnGacha", value, getHeaders()));
		}

		public static void checkBonusNpc(MonoBehaviour mono)
		{
			mono.StartCoroutine(POST(APIBase + "checkBonusNpc", requestData2, getHeaders()));
		}

		/// <summary>
		/// The argument is sent as "bonusNpcType".
		/// </summary>
		public static void getBonusNpc(MonoBehaviour mono, int bonustype)
		{
			Dictionary<string, object> value = new Dictionary<string, object> { { "bonusNpcType", bonustype } };
			mono.StartCoroutine(POST(APIBase + "getBonusNpc", value, getHeaders()));
		}

		public static void startLvlUpPlant(MonoBehaviour mono)
		{
			mono.StartCoroutine(POST(APIBase + "startLvlUpPlant", requestData2, getHeaders()));
		}

		public static void skipLvlUpPlant(MonoBehaviour mono)
		{
			mono.StartCoroutine(POST(APIBase + "skipLvlUpPlant", requestData2, getHeaders()));
		}

		/// <summary>
		/// type is sent as "productType", the same key skipProduct uses to pick the production
		/// slot.
		/// </summary>
		public static void startProduct(MonoBehaviour mono, int crystalNo, int crystalLvl, int type)
		{
			Dictionary<string, object> value = new Dictionary<string, object>
			{
				{ "crystalNo", crystalNo },
				{ "crystalLvl", crystalLvl },
				{ "productType", type }
			};
			mono.StartCoroutine(POST(APIBase + "startProduct", value, getHeaders()));
		}

		public static void skipProduct(MonoBehaviour mono, int type)
		{
			Dictionary<string, object> value = new Dictionary<string, object> { { "productType", type } };
			mono.StartCoroutine(POST(APIBase + "skipProduct", value, getHeaders()));
		}

		/// <summary>
		/// The crystal index goes out as a long, the same as in getWeaponMaterialInfo.
		/// </summary>
		public static void getGuardianInfo(MonoBehaviour mono, long uCrystalIdx)
		{
			Dictionary<string, object> value = new Dictionary<string, object> { { "uCrystalIdx", uCrystalIdx } };
			mono.StartCoroutine(POST(APIBase + "getGuardianInfo", value, getHeaders()));
		}

		public static void getWeaponMaterialInfo(MonoBehaviour mono, long uCrystalIdx)
		{
			Dictionary<string, object> value = new Dictionary<string, object> { { "uCrystalIdx", uCrystalIdx } };
			mono.StartCoroutine(POST(APIBase + "getWeaponMaterialInfo", value, getHeaders()));
		}

		/// <summary>
		/// The raid methods post to the server's boss endpoints: getBossInfo, startBossBattle,
		/// endBossBattle, getBossRewardList and getBossRanking.
		/// </summary>
		public static void getRaidInfo(MonoBehaviour mono)
		{
			mono.StartCoroutine(POST(APIBase + "getBossInfo", requestData2, getHeaders()));
		}

		/// <summary>
		/// eventNo maps to "bossEventId", uRaidNo to "uBossId" and useDeck to "partyNo".
		/// </summary>
		public static void startRaidBattle(MonoBehaviour mono, int eventNo, int uRaidNo, int useDeck)
		{
			Dictionary<string, object> value = new Dictionary<string, object>
			{
				{ "bossEventId", eventNo },
				{ "uBossId", uRaidNo },
				{ "partyNo", useDeck }
			};
			mono.StartCoroutine(POST(APIBase + "startBossBattle", value, getHeaders()));
		}

		public static void endRaidBattle(MonoBehaviour mono, Dictionary<string, object> body)
		{
			mono.StartCoroutine(POST(APIBase + "endBossBattle", body, getHeaders()));
		}

		public static void getRaidRewardList(MonoBehaviour mono, int eventNo, int uRaidNo)
		{
			Dictionary<string, object> value = new Dictionary<string, object>
			{
				{ "bossEventId", eventNo },
				{ "uBossId", uRaidNo }
			};
			mono.StartCoroutine(POST(APIBase + "getBossRewardList", value, getHeaders()));
		}

		/// <summary>
		/// filterId is sent as "rankFilterId". The other fields keep their names.
		/// </summary>
		public static void getRaidRanking(MonoBehaviour mono, int eventNo, int uRaidNo, int fetchType, int filterId, int startIdx, int paging)
		{
			Dictionary<string, object> value = new Dictionary<string, object>
			{
				{ "bossEventId", eventNo },
				{ "uBossId", uRaidNo },
				{ "fetchType", fetchType },
				{ "rankFilterId", filterId },
				{ "startIdx", startIdx },
				{ "paging", paging }
			};
			mono.StartCoroutine(POST(APIBase + "getBossRanking", value, getHeaders()));
		}

		public static void getProductList(MonoBehaviour mono)
		{
			mono.StartCoroutine(POST(APIBase + "getProductList", requestData2, getHeaders()));
		}

		/// <summary>
		/// Begins a purchase for a store product id string and an order number. The transaction id
		/// that chargeEnd needs comes back in this response.
		/// </summary>
		public static void chargeBegin(MonoBehaviour mono, string productId, int orderNo)
		{
			Dictionary<string, object> value = new Dictionary<string, object>
			{
				{ "productId", productId },
				{ "orderNo", orderNo }
			};
			mono.StartCoroutine(POST(APIBase + "chargeBegin", value, getHeaders()));
		}

		/// <summary>
		/// Passes the receipt, purchase data and signature strings through unchanged. TransactionId
		/// goes out as "receiptTransactionId".
		/// </summary>
		public static void chargeEnd(MonoBehaviour mono, int tranId, string receiptData, string purchaseData, string dataSignature, string TransactionId)
		{
			Dictionary<string, object> value = new Dictionary<string, object>
			{
				{ "tranId", tranId },
				{ "receiptData", receiptData },
				{ "purchaseData", purchaseData },
				{ "dataSignature", dataSignature },
				{ "receiptTransactionId", TransactionId }
			};
			mono.StartCoroutine(POST(APIBase + "chargeEnd", value, getHeaders()));
		}

		/// <summary>
		/// Birth year and month are sent as plain ints. Codes 200101 and 200502 report when they
		/// are missing.
		/// </summary>
		public static void setChargeRatingInfo(MonoBehaviour mono, int birthYear, int birthMonth)
		{
			Dictionary<string, object> value = new Dictionary<string, object>
			{
				{ "birthYear", birthYear },
				{ "birthMonth", birthMonth }
			};
			mono.StartCoroutine(POST(APIBase + "setChargeRatingInfo", value, getHeaders()));
		}

		public static void getChargeRatingInfo(MonoBehaviour mono)
		{
			mono.StartCoroutine(POST(APIBase + "getChargeRatingInfo", requestData2, getHeaders()));
		}

		public static void getChargeInfo(MonoBehaviour mono)
		{
			mono.StartCoroutine(POST(APIBase + "getChargeInfo", requestData2, getHeaders()));
		}

		public static void getPopulationProductList(MonoBehaviour mono)
		{
			mono.StartCoroutine(POST(APIBase + "getPopulationProductList", requestData2, getHeaders()));
		}

		/// <summary>
		/// The product id is a long here, as in buyVsMedal and buyBox, while buyStrategy takes an
		/// int.
		/// </summary>
		public static void buyPopulation(MonoBehaviour mono, long productId, int buyType)
		{
			Dictionary<string, object> value = new Dictionary<string, object>
			{
				{ "productId", productId },
				{ "buyType", buyType }
			};
			mono.StartCoroutine(POST(APIBase + "buyPopulation", value, getHeaders()));
		}

		public static void buyPopulationMax(MonoBehaviour mono, int buyType)
		{
			Dictionary<string, object> value = new Dictionary<string, object> { { "buyType", buyType } };
			mono.StartCoroutine(POST(APIBase + "buyPopulationMax", value, getHeaders()));
		}

		public static void getStaminaProductList(MonoBehaviour mono)
		{
			mono.StartCoroutine(POST(APIBase + "getStaminaProductList", requestData2, getHeaders()));
		}

		/// <summary>
		/// isMax is an int flag sent together with a product id and buy type.
		/// </summary>
		public static void buyStamina(MonoBehaviour mono, int isMax, long productId, int buyType)
		{
			Dictionary<string, object> value = new Dictionary<string, object>
			{
				{ "isMax", isMax },
				{ "productId", productId },
				{ "buyType", buyType }
			};
			mono.StartCoroutine(POST(APIBase + "buyStamina", value, getHeaders()));
		}

		public static void getVsMedalProductList(MonoBehaviour mono)
		{
			mono.StartCoroutine(POST(APIBase + "getVsMedalProductList", requestData2, getHeaders()));
		}

		public static void buyVsMedal(MonoBehaviour mono, long productId, int buyType)
		{
			Dictionary<string, object> value = new Dictionary<string, object>
			{
				{ "productId", productId },
				{ "buyType", buyType }
			};
			mono.StartCoroutine(POST(APIBase + "buyVsMedal", value, getHeaders()));
		}

		public static void getBoxProductList(MonoBehaviour mono)
		{
			mono.StartCoroutine(POST(APIBase + "getBoxProductList", requestData2, getHeaders()));
		}

		public static void buyBox(MonoBehaviour mono, long productId)
		{
			Dictionary<string, object> value = new Dictionary<string, object> { { "productId", productId } };
			mono.StartCoroutine(POST(APIBase + "buyBox", value, getHeaders()));
		}

		public static void buyStrategy(MonoBehaviour mono, int productType, int productId)
		{
			Dictionary<string, object> value = new Dictionary<string, object>
			{
				{ "productType", productType },
				{ "productId", productId }
			};
			mono.StartCoroutine(POST(APIBase + "buyStrategy", value, getHeaders()));
		}

		public static void getBridgeRegInfo(MonoBehaviour mono)
		{
			mono.StartCoroutine(POST(APIBase + "getBridgeRegInfo", requestData2, getHeaders()));
		}

		public static void getSupportInfo(MonoBehaviour mono)
		{
			mono.StartCoroutine(POST(APIBase + "getSupportInfo", requestData2, getHeaders()));
		}

		/// <summary>
		/// The single command string is sent under the plural key "commands". isStart defaults to
		/// 0.
		/// </summary>
		public static void chkGeneric(MonoBehaviour mono, string command, int isStart = 0)
		{
			Dictionary<string, object> value = new Dictionary<string, object>
			{
				{ "commands", command },
				{ "isStart", isStart }
			};
			mono.StartCoroutine(POST(APIBase + "chkGeneric", value, getHeaders()));
		}

		/// <summary>
		/// Posted under APISSLBase, so getAPICryptLevel classifies it as SSL, as it does
		/// getNativeToken and getTransferInfo.
		/// </summary>
		public static void getUUID(MonoBehaviour mono)
		{
			mono.StartCoroutine(POST(APISSLBase + "getUUID", requestData2, getHeaders()));
		}

		public static void getNativeToken(MonoBehaviour mono)
		{
			mono.StartCoroutine(POST(APISSLBase + "getNativeToken", requestData2, getHeaders()));
		}

		/// <summary>
		/// One of the three bootstrap names, so makeHash leaves the tokens out and adds the version
		/// statuses. It sends its own pushToken argument.
		/// </summary>
		public static void makeUserAcnt(MonoBehaviour mono, string nativeSessionId, string pushToken)
		{
			Dictionary<string, object> value = new Dictionary<string, object>
			{
				{ "nativeSessionId", nativeSessionId },
				{ "pushToken", pushToken }
			};
			mono.StartCoroutine(POST(APIBase + "makeUserAcnt", value, getHeaders()));
		}

		/// <summary>
		/// Same payload and bootstrap treatment as makeUserAcnt, but under the getAccessToken name.
		/// </summary>
		public static void getAccessToken(MonoBehaviour mono, string nativeSessionId, string pushToken)
		{
			Dictionary<string, object> value = new Dictionary<string, object>
			{
				{ "nativeSessionId", nativeSessionId },
				{ "pushToken", pushToken }
			};
			mono.StartCoroutine(POST(APIBase + "getAccessToken", value, getHeaders()));
		}

		public static void setTutorialStep(MonoBehaviour mono, int tutorialStepNo)
		{
			Dictionary<string, object> value = new Dictionary<string, object> { { "tutorialStepNo", tutorialStepNo } };
			mono.StartCoroutine(POST(APIBase + "setTutorialStep", value, getHeaders()));
		}

		/// <summary>
		/// Fields needed by each registType are checked by the server: 110701 for a missing name,
		/// and 110702 and 110703 for missing area numbers.
		/// </summary>
		public static void setUserProfile(MonoBehaviour mono, int registType, string userName, int homeTownAreaNo, int livingAreaNo, int isNgRecUserName)
		{
			Dictionary<string, object> value = new Dictionary<string, object>
			{
				{ "registType", registType },
				{ "userName", userName },
				{ "homeTownAreaNo", homeTownAreaNo },
				{ "livingAreaNo", livingAreaNo },
				{ "isNgRecUserName", isNgRecUserName }
			};
			mono.StartCoroutine(POST(APIBase + "setUserProfile", value, getHeaders()));
		}

		public static void getTransferInfo(MonoBehaviour mono)
		{
			mono.StartCoroutine(POST(APISSLBase + "getTransferInfo", requestData2, getHeaders()));
		}

		/// <summary>
		/// Not a bootstrap name, so under APIBase it is classified as TYPE2 like the ordinary game
		/// requests.
		/// </summary>
		public static void makeUserInit(MonoBehaviour mono)
		{
			mono.StartCoroutine(POST(APIBase + "makeUserInit", requestData2, getHeaders()));
		}

		public static void chkNGWord(MonoBehaviour mono, int chkType, string chkWord)
		{
			Dictionary<string, object> value = new Dictionary<string, object>
			{
				{ "chkType", chkType },
				{ "chkWord", chkWord }
			};
			mono.StartCoroutine(POST(APIBase + "chkNGWord", value, getHeaders()));
		}

		/// <summary>
		/// The third bootstrap name: getAPICryptLevel classifies it as TYPE1, and makeHash leaves
		/// the tokens out of its hash.
		/// </summary>
		public static void getResListFileURL(MonoBehaviour mono)
		{
			mono.StartCoroutine(POST(APIBase + "getResListFileURL", requestData2, getHeaders()));
		}
	}
}
