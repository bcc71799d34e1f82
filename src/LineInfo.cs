/*
 * Describes one pay line across the reels: pivots gives the row index on each reel, while
 * lineColor and optional per-reel dy offsets shape how it is drawn. CheckWonDeep measures how far
 * a win reaches along the line. ShowLine builds the renderers through GenerateLine when needed,
 * fades them, animates winning sprites and pops a score label through GenerateLabelWonScore, which
 * reads line_go and so needs GenerateLine to have run first.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class LineInfo
{
	public int id;
	public int[] pivots = new int[0];
	public Color lineColor = Color.white;
	int[] dy = new int[0];

	public GameObject line_go;
	public GameObject line_go_over;

	public LineInfo (OnePF.JSON json)
	{
		id = json.ToInt("id");
		pivots = json.ToArray<int>("pivots");
		int[] color = json.ToArray<int>("color");

		if (json.fields.ContainsKey("dy")) {
			dy = json.ToArray<int>("dy");
		}

		// A color array of fewer than three entries leaves the line white; alpha is always opaque.
		if (color.Length > 2) {
			lineColor = new Color32((byte)color[0],(byte)color[1],(byte)color[2], (byte)255);
		}
	}

	/// <summary>
	/// Returns how many reels beyond the first the win covers, so -1 means no win and 2 means three
	/// reels. On return, mark holds the lead mark and anyGroup the matched group. arrangedColor
	/// stays true only for a color1, color2, color3 order, and wildMarks collects the sprites on
	/// wild reels.
	/// </summary>
	public int CheckWonDeep (Dictionary<int,MarkInfo[]> table, ref MarkInfo mark, ref EExtraMarkGroup anyGroup, ref bool arrangedColor, ref List<UIBarabanSprite> wildMarks)
	{
		int deep = -1;
		bool have_cherry = false;

		mark = table[0][pivots[0]];

		for (int i = 0; i < pivots.Length; i++) {
			// A missing reel or a pivot beyond its strip voids the whole line.
			if (!table.ContainsKey (i) || table[i].Length <= pivots[i]) {
				return -1;
			}

			MarkInfo m = table [i] [pivots [i]];

			switch (i) {
				case 0:
					if (!m.groups.Contains (EExtraMarkGroup.color1) && m.markType != EExtraMarkType.wild)
						arrangedColor = false;
					break;

				case 1:
					if (!m.groups.Contains (EExtraMarkGroup.color2) && m.markType != EExtraMarkType.wild)
						arrangedColor = false;
					break;

				case 2:
					if (!m.groups.Contains (EExtraMarkGroup.color3) && m.markType != EExtraMarkType.wild)
						arrangedColor = false;
					break;
			}

			if (m.markType == EExtraMarkType.cherry) have_cherry = true;
			if (m.markType == EExtraMarkType.wild) {
				wildMarks.Add (UISlotController.instance.barabans[i].GetSpriteById(pivots[i]));
			}
		}

		// Counts the whole list, so entries the caller already put in also count.
		if (wildMarks.Count == 3) arrangedColor = false;

		bool group_has_chanhed = false;

		for (int i = 0; i < pivots.Length; i++) {
			MarkInfo m = table [i] [pivots [i]];

			// A cherry always counts, and a wild lead adopts the first differing mark. Once a
			// cherry is present the loop never breaks and only cherries and wilds raise deep, so
			// cherry, X, cherry gives 1.
			if (m.markType == EExtraMarkType.cherry || (!have_cherry && mark.markType == EExtraMarkType.wild && mark.id != m.id)) {
				if ((m.markType != EExtraMarkType.wild) || (m.id > mark.id)) {
					mark = m;
				}
				deep++;

				continue;
			}
			// Without a cherry, an equal id or a wild extends the run, so A, A, wild gives 2.
			if ((!have_cherry && mark.id == m.id) || m.markType == EExtraMarkType.cherry || m.markType == EExtraMarkType.wild) {
				deep++;
				continue;
			}
			if (group_has_chanhed) {
				deep++;
				continue;
			}
			if (have_cherry) continue;

			// A none anyGroup lets any group match; once one matches it is fixed, so later reels
			// must share that same group with the lead mark.
			bool anyMarkGroup = anyGroup == EExtraMarkGroup.none;

			if (anyMarkGroup || anyGroup == EExtraMarkGroup.bar) {
				if (mark.groups.Contains (EExtraMarkGroup.bar) && m.groups.Contains (EExtraMarkGroup.bar)) {
					anyGroup = EExtraMarkGroup.bar;
					deep++;
					continue;
				}
			}

			if (anyMarkGroup || anyGroup == EExtraMarkGroup.seven) {
				if (mark.groups.Contains (EExtraMarkGroup.seven) && m.groups.Contains (EExtraMarkGroup.seven)) {
					anyGroup = EExtraMarkGroup.seven;
					deep++;
					continue;
				}
			}

			if (anyMarkGroup || anyGroup == EExtraMarkGroup.color1) {
				if (mark.groups.Contains (EExtraMarkGroup.color1) && m.groups.Contains (EExtraMarkGroup.color1)) {
					anyGroup = EExtraMarkGroup.color1;
					deep++;
					continue;
				}
			}

			if (anyMarkGroup || anyGroup == EExtraMarkGroup.color2) {
				if (mark.groups.Contains (EExtraMarkGroup.color2) && m.groups.Contains (EExtraMarkGroup.color2)) {
					anyGroup = EExtraMarkGroup.color2;
					deep++;
					continue;
				}
			}

			if (anyMarkGroup || anyGroup == EExtraMarkGroup.color3) {
				if (mark.groups.Contains (EExtraMarkGroup.color3) && m.groups.Contains (EExtraMarkGroup.color3)) {
					anyGroup = EExtraMarkGroup.color3;
					deep++;
					continue;
				}
			}

			// With the color order intact an unmatched mark still counts and every later reel
			// counts too; otherwise the run ends here.
			if (arrangedColor) {
				group_has_chanhed = true;
				anyGroup = EExtraMarkGroup.none;
				deep++;

			} else {
				anyGroup = EExtraMarkGroup.none;
				break;
			}
				
		}

		return deep;
	}

	public void ShowLine (UISlotController slotController, SpinResult.WonLineInfo wonInfo = null, GameObject OnEndShowLineReceiver = null)
	{
		if (line_go == null) {
			GenerateLine (slotController);
		}
		if (line_go != null) {
			// Both layers fade from opaque to clear over 1.5 seconds; only the lower one notifies
			// OnEndLineAnimation on the receiver.
			TweenAlpha ta = TweenAlpha.Begin (line_go, 1.5f, 0);
			ta.from = 1f;
			ta.method = UITweener.Method.EaseIn;

			ta.eventReceiver = OnEndShowLineReceiver;
			ta.callWhenFinished = "OnEndLineAnimation";

			TweenAlpha ta2 = TweenAlpha.Begin (line_go_over, 1.5f, 0);
			ta2.from = 1f;
			ta2.method = UITweener.Method.EaseIn;
		}

		if (wonInfo != null) {
			for (int i = 0; i < slotController.barabans.Length; i++) {
				MarkInfo sprite = slotController.barabans [i].GetSpriteById (pivots [i]).markInfo;

				// A reel's sprite is animated when the win accepts any mark, the sprite is wild,
				// or it matches the lead mark.
				if (wonInfo.any || sprite.markType == EExtraMarkType.wild || wonInfo.leadMark.id == sprite.id) {
					// An empty cell of a mark spanning three places animates a neighbour instead:
					// the previous position when it shares the id, otherwise the next one.
					if (sprite.in3places && sprite.spriteName == "mark_empty") {

						MarkInfo next_sprite = slotController.barabans [i].GetSpriteById (pivots [i]-1).markInfo;

						if (next_sprite.id == sprite.id ) {
							slotController.barabans [i].AnimateSprite (pivots [i] - 1);
						} else {
							slotController.barabans [i].AnimateSprite (pivots [i] + 1);
						}

					} else {
						slotController.barabans [i].AnimateSprite (pivots [i]);
					}
				}
			}

			GenerateLabelWonScore(slotController, wonInfo.score);

		}
	}

	public void GenerateLine (UISlotController slotController)
	{
		line_go = new GameObject("Line_" + id.ToString().PadLeft(2,'0'));
		line_go.transform.parent = slotController.transform;
		line_go.transform.localScale = Vector3.one;
		line_go.transform.localPosition = new Vector3 (0, 0, -1);
		UILineRenderer line = line_go.AddComponent<UILineRenderer> ();
		line.mainTexture = slotController.m_lines_manager.winLinesTex;
		line.lineWidth = 40f;
		line.applyGradient = true;
		line.gradientTop = Color.clear;
		line.gradientBottom = Color.clear;

		List<Vector3> ponts = new List<Vector3> ();

		for (int i = 0; i < slotController.barabans.Length; i++) {
			Vector3 pos = slotController.barabans [i].GetSpritePosition (pivots [i]);
			Vector3 local_pos = line_go.transform.InverseTransformPoint (pos);

			Vector2 view_size = slotController.GetComponent<UIPanel>().GetViewSize();

			// The offset grows with panel height beyond 510 in dy's sign: dy 20 at height 570
			// becomes 20 + 60/6 = 30, dy -20 becomes -30, and dy 0 becomes 10.
			if (i < dy.Length) {
				local_pos.y += dy [i] + (view_size.y-510) / 6f * (dy [i] >= 0 ? 1 : -1);
			}

			ponts.Add (local_pos);
		}

		Vector3 first = ponts [0];
		first.x -= 200f;
		ponts.Insert (0, first);

		Vector3 last = ponts [ponts.Count-1];
		last.x += 200f;
		ponts.Add (last);

		line.points = ponts.ToArray();
		line.color = lineColor;
		line.depth = 10;
		line.MarkAsChanged ();

		line_go_over = new GameObject("Line_" + id.ToString().PadLeft(2,'0'));
		line_go_over.transform.parent = slotController.transform;
		line_go_over.transform.localScale = Vector3.one;
		line_go_over.transform.localPosition = new Vector3 (0, 0, -1);
		// A narrower white copy is drawn one depth above the colored line over the same points.
		UILineRenderer line_over = line_go_over.AddComponent<UILineRenderer> ();
		line_over.applyGradient = true;
		line_over.gradientTop = Color.clear;
		line_over.gradientBottom = Color.clear;
		line_over.mainTexture = slotController.m_lines_manager.winLinesTex;
		line_over.lineWidth = 25f;
		line_over.points = ponts.ToArray();
		line_over.color = Color.white;
		line_over.MarkAsChanged ();
		line_over.depth = 11;
	}

	public void GenerateLabelWonScore (UISlotController slotController, float score)
	{
		// Picks the middle reel: 5 pivots give ceil(2.5) - 1 = 2, and 3 give 1.
		int deep = Mathf.CeilToInt(pivots.Length * 0.5f) - 1;
		Vector3 pos = slotController.barabans [deep].GetSpritePosition (pivots[deep]);
		Vector3 local_pos = line_go.transform.InverseTransformPoint (pos);

		Vector2 view_size = slotController.GetComponent<UIPanel>().GetViewSize();

		if (deep < dy.Length) {
			local_pos.y += dy [deep] + (view_size.y-510) / 6f * (dy [deep] >= 0 ? 1 : -1);
		}

		local_pos.z = -20f;
 
		GameObject obj = new GameObject ("WON_LABEL");
		obj.transform.parent = slotController.transform;
		obj.transform.localPosition = local_pos;

		UILabel label = obj.AddComponent<UILabel> ();
		label.depth = 17;
		label.color = lineColor;
		label.trueTypeFont = World.GameFont;
		label.fontSize = 68;
		label.overflowMethod = UILabel.Overflow.ResizeFreely;
		label.effectStyle = UILabel.Effect.Outline;
		label.effectColor = Color.black;
		// Keeps up to two decimals: 3.456 shows 3.46 and 4 shows 4.
		label.text = string.Format ("{0:0.##}", score);

		// The label grows from near zero to full size in one second and is destroyed just after.
		obj.transform.localScale = new Vector3 (0.01f, 0.01f);

		TweenScale ts = TweenScale.Begin (obj, 1f, Vector3.one);
		ts.method = UITweener.Method.EaseOut;
		Object.Destroy (obj, 1.05f);
	}


}
