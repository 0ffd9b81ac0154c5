/*
 * Lazily builds one shared map from a set name to its lines of text, parsed from a tab-separated
 * text asset when Instance is first read. RemoveInstance drops the cached object so the next read
 * reloads; unknown names yield an empty array.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text.RegularExpressions;

/// <summary>
/// 汎用の情報テキストセットクラス
/// </summary>
public class ShareInfoTextSet {
	#region variables
	private static ShareInfoTextSet instance;

	private Dictionary<string, string[]> textSets;
	#endregion

	#region constructor
	private ShareInfoTextSet() {
		Awake();
	}
	#endregion

	#region accessor
	public static ShareInfoTextSet Instance {
		get {
			if (instance == null) {
				instance = new ShareInfoTextSet();
			}
			return instance;
		}
	}

	/// <summary>
	/// アクセスするインスタンスが無効になったときに呼んでください
	/// </summary>
	public static void RemoveInstance() {
		instance = null;
	}

	public string[] this[string name] {
		get {
			string[] texts;
			if (textSets.TryGetValue(name, out texts)) {
				return texts;
			}
			return new string[0];
		}
	}
	#endregion

	#region functions
	private void Awake() {
		textSets = new Dictionary<string, string[]>();
		load();
	}

	/// <summary>
	/// テキストファイルをロードする
	/// </summary>
	private void load() {
		TextAsset textAsset = TelretiaAssetBundle.Load("Information/infoTextSet", "Information", false) as TextAsset;
		if (textAsset == null) {
			return;
		}
		string text = textAsset.text;

		string[] lines = Regex.Split(text, "\\n");
		string title = string.Empty;
		List<string> values = new List<string>();

		foreach (string line in lines) {
			// Runs of tabs collapse to one, so "A\t\t\tB" splits into exactly ["A","B"].
			string trimmed = Regex.Replace(line, "\t+", "\t").Trim();
			// 空行とコメント行は無視
			if (Regex.IsMatch(trimmed, "^#") || Regex.IsMatch(trimmed, "^$")) {
				continue;
			}

			string[] columns = Regex.Split(trimmed.Trim(), "\t");
			// A two-column line stores the previous set, then starts a new one whose first value
			// is its second column; lines seen before any title are dropped, and a repeated title
			// overwrites.
			if (columns.Length == 2) { // タイトル行
				if (!string.IsNullOrEmpty(title)) {
					textSets[title] = values.ToArray();
				}
				values.Clear();
				title = columns[0];
				values.Add(columns[1].Trim());
			} else {
				values.Add(columns[0].Trim());
			}
		}
		// Flushes the last set, which no later title line stores.
		if (values.Count > 0 && !string.IsNullOrEmpty(title)) {
			textSets[title] = values.ToArray();
		}
	}
	#endregion
}
