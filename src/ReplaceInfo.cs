/*
 * Records which positions on which reels a mark id overwrites, keeping the original mark ids so
 * MakeReplace can swap them in or restore them.
 */
using System.Collections.Generic;
using OnePF;

public class ReplaceInfo
{
	public int mark_id;
	public EExtraMarkType markType;
	public Dictionary<int, BarabanReplaceInfo> replaces = new Dictionary<int, BarabanReplaceInfo> ();

	public ReplaceInfo(OnePF.JSON json, Dictionary<int, BarabanInfo> barabans, Dictionary<int, MarkInfo> marks_info)
	{
		mark_id = json.ToInt ("id");

		// The id must exist in marks_info, or the lookup throws.
		markType = marks_info [mark_id].markType;

		OnePF.JSON[] array = json.ToArray<OnePF.JSON>("barabans");
		for (int i = 0; i < array.Length; i++) {
			int baraban_id = array[i].ToInt ("baraban_id");
			int[] baraban_marks = array[i].ToArray<int> ("marks");

			BarabanReplaceInfo bri = new BarabanReplaceInfo ();

			// A repeated position or reel id makes Dictionary.Add throw.
			for (int j = 0; j < baraban_marks.Length; j++) {
				bri.original.Add (baraban_marks[j], barabans [baraban_id].marks [baraban_marks[j]]);
				bri.replacement.Add (baraban_marks[j], mark_id);
			}

			replaces.Add (baraban_id, bri);
		}
	}

	/// <summary>
	/// With backToOriginal false, mark_id is written into every recorded position; with true, the
	/// saved originals are written back.
	/// </summary>
	public void MakeReplace (Dictionary<int, BarabanInfo> barabans, bool backToOriginal)
	{
		foreach (KeyValuePair<int, BarabanReplaceInfo> b in replaces) {
			if (!backToOriginal) {
				foreach (KeyValuePair<int, int> m in b.Value.replacement) {
					barabans [b.Key].marks [m.Key] = (byte)m.Value;
				}
			} else {
				foreach (KeyValuePair<int, int> m in b.Value.original) {
					barabans [b.Key].marks [m.Key] = (byte)m.Value;
				}
			}
		}
	}

	public class BarabanReplaceInfo
	{
		public Dictionary<int, int> original = new Dictionary<int, int>();
		public Dictionary<int, int> replacement = new Dictionary<int, int>();
	}
}
