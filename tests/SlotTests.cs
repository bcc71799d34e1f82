using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class SlotTests : GameTest
{
	static MarkInfo Mark(int id, string extra = null, string groups = null)
	{
		return new MarkInfo(new OnePF.JSON("{\"id\": " + id + ", \"name\": \"m" + id + "\""
			+ (extra != null ? ", \"extra\": \"" + extra + "\"" : "")
			+ (groups != null ? ", \"groups\": [" + groups + "]" : "") + "}"));
	}

	static readonly LineInfo s_line = new LineInfo(new OnePF.JSON("{\"id\": 1, \"pivots\": [0, 0, 0, 0, 0], \"color\": [1, 2, 3]}"));

	/// <summary>One row per reel; the depth CheckWonDeep gives the line through it, as CheckLine seeds it.</summary>
	static int Deep(out MarkInfo lead, out List<UIBarabanSprite> wilds, params MarkInfo[] reels)
	{
		Dictionary<int, MarkInfo[]> table = new Dictionary<int, MarkInfo[]>();
		for (int i = 0; i < reels.Length; i++) table[i] = new MarkInfo[] { reels[i] };
		lead = null;
		EExtraMarkGroup group = EExtraMarkGroup.none;
		bool arranged = true;
		wilds = new List<UIBarabanSprite>();
		return s_line.CheckWonDeep(table, ref lead, ref group, ref arranged, ref wilds);
	}

	static int Deep(params MarkInfo[] reels)
	{
		MarkInfo lead;
		List<UIBarabanSprite> wilds;
		return Deep(out lead, out wilds, reels);
	}

	/// <summary>The booted slots screen.</summary>
	static void Slots()
	{
		SlotsPrefab();
		Boot();
	}

	static ScreenSlots Screen()
	{
		return (ScreenSlots)ScreenManager.get_current_screen();
	}

	[Fact]
	public void Cherries_count_anywhere_on_a_line_and_wilds_stand_for_the_lead_mark()
	{
		Slots();
		MarkInfo cherry = Mark(1, "cherry"), lemon = Mark(2), plum = Mark(4), wild = Mark(12, "wild");
		MarkInfo lead;
		List<UIBarabanSprite> wilds;

		// A leading wild takes the next mark; a later wild extends it; the wilds' sprites are handed back.
		Assert.Equal(3, Deep(out lead, out wilds, wild, lemon, wild, lemon, plum));
		Assert.Same(lemon, lead);
		UIBaraban[] reels = UISlotController.instance.barabans;
		Assert.Equal(new UIBarabanSprite[] { reels[0].sprites[0], reels[2].sprites[0] }, wilds);
		// Three wilds are no arranged-colour line, so the run stops at the plum.
		Assert.Equal(3, Deep(wild, wild, wild, lemon, plum));

		// With a cherry on the line only cherries and wilds count, wherever they are.
		Assert.Equal(2, Deep(out lead, out wilds, cherry, lemon, cherry, wild, lemon));
		Assert.Same(cherry, lead);
		Assert.Equal(0, Deep(out lead, out wilds, lemon, cherry, lemon, lemon, lemon));
		Assert.Same(cherry, lead);
	}

	[Fact]
	public void Bar_and_seven_groups_hold_to_the_first_shared_group_and_arranged_colours_win_the_line()
	{
		MarkInfo lemon = Mark(2), plum = Mark(4);
		MarkInfo bar1 = Mark(6, null, "\"bar\", \"color1\""), bar2 = Mark(7, null, "\"bar\", \"color2\""), bar3 = Mark(8, null, "\"bar\", \"color3\"");
		MarkInfo red7 = Mark(9, null, "\"seven\", \"color1\""), white7 = Mark(10, null, "\"seven\", \"color2\""), blue7 = Mark(11, null, "\"seven\", \"color3\"");

		Assert.Equal(2, Deep(bar1, bar3, bar2, lemon, lemon));
		Assert.Equal(3, Deep(blue7, red7, white7, red7, bar1));
		// bar1 and bar2 fix the group to bar: the red seven's shared colour1 does not carry on.
		Assert.Equal(1, Deep(bar1, bar2, red7, lemon, lemon));
		// colour1, colour2, colour3 on the first three reels: the whole line counts.
		Assert.Equal(4, Deep(red7, bar2, blue7, lemon, plum));
	}

	[Fact]
	public void A_line_off_the_table_wins_nothing()
	{
		MarkInfo lemon = Mark(2);
		lemon.subMarkInfo = Mark(20);
		// Four reels for a five-reel line, all matching and all carrying the jackpot sub-mark.
		Assert.Equal(-1, Deep(lemon, lemon, lemon, lemon));
		Dictionary<int, MarkInfo[]> table = new Dictionary<int, MarkInfo[]>();
		for (int i = 0; i < 4; i++) table[i] = new MarkInfo[] { lemon };
		Assert.False(UISlotController.LineHasJackpot(s_line, table, 20));

		// A pivot below the reel's window.
		LineInfo low = new LineInfo(new OnePF.JSON("{\"id\": 2, \"pivots\": [0, 1, 0], \"color\": [1, 2, 3]}"));
		MarkInfo lead = null;
		EExtraMarkGroup group = EExtraMarkGroup.none;
		bool arranged = true;
		List<UIBarabanSprite> wilds = new List<UIBarabanSprite>();
		table.Remove(3);
		Assert.Equal(-1, low.CheckWonDeep(table, ref lead, ref group, ref arranged, ref wilds));
	}

	[Fact]
	public void Bet_and_lines_buttons_wrap_and_the_tiny_jackpot_label_follows_the_total_bet()
	{
		Slots();
		UISlotController slot = UISlotController.instance;
		Player player = World.player;
		UILabel tiny = Screen().lobbyHudHandler.tinyJackpotAmountLabel;
		Assert.Equal("1250", tiny.text); // bet 5 x 5 lines x 50

		List<string> seen = new List<string>();
		for (int i = 0; i < 6; i++)
		{
			slot.on_button_bet();
			seen.Add(player.get_last_bet() + " " + tiny.text);
		}
		Assert.Equal(new string[] { "10 2500", "20 5000", "40 10000", "80 20000", "100 25000", "5 1250" }, seen);

		slot.on_button_lines();
		Assert.Equal(1, player.get_last_bet_lines());
		Assert.Equal("250", tiny.text);
		slot.on_button_lines();
		Assert.Equal("500", tiny.text);

		slot.on_button_max_bet();
		Assert.Equal(100f, player.get_last_bet());
		Assert.Equal(5, player.get_last_bet_lines());
		Assert.Equal("25000", tiny.text);

		// Ignored while a spin runs.
		slot.Spin();
		slot.on_button_bet();
		slot.on_button_lines();
		Assert.Equal(100f, player.get_last_bet());
		Assert.Equal(5, player.get_last_bet_lines());
	}

	[Fact]
	public void GameData_bet_steps_and_level_sums()
	{
		Assert.Equal(100f, GameData.next_bet(15f, 1)); // not a step: straight to max
		Assert.Equal(200f, GameData.next_bet(160f, 2));
		Assert.Equal(10f, GameData.next_bet(200f, 2)); // at max: back to min
		Assert.Equal(10f, GameData.next_bet(300f, 2));
		Assert.Equal(0f, GameData.experience_on_level(1));
		Assert.Equal(25000f, GameData.experience_on_level(3));
		Assert.Equal(GameData.experience_on_level(6) + GameData.experience_for_levelup(6), GameData.experience_on_level(7));
	}

	[Fact]
	public void A_spin_raises_both_jackpot_adds_by_the_share_of_the_total_bet()
	{
		Slots();
		World.player.set_tiny_jackpot_add(10f);
		World.player.set_huge_jackpot_add(20f);
		foreach (BarabanInfo b in UISlotController.instance.barabansList) b.subMarks = new byte[b.marks.Length];

		UISlotController.instance.Spin();
		Host.Run(21f, 0.25f);

		// 1.75% of 5 x 5 lines
		Assert.Equal(10.4375, World.player.get_tiny_jackpot_add(), 3);
		Assert.Equal(20.4375, World.player.get_huge_jackpot_add(), 3);
		// The label counts up to 25 x 50 + the add.
		Assert.Equal("1260", Screen().lobbyHudHandler.tinyJackpotAmountLabel.text);
	}

	[Fact]
	public void A_jackpot_on_a_played_line_pays_it_and_resets_its_add()
	{
		Slots();
		UISlotController slot = UISlotController.instance;
		Player player = World.player;
		LobbyHudHandler hud = Screen().lobbyHudHandler;
		player.set_tiny_jackpot_add(100f);
		player.set_huge_jackpot_add(200f);
		ResourcesManager.instance.sounds = new[] { new AudioClip { name = "mega_win" }, new AudioClip { name = "double_loop" } };

		for (int j = 0; j < 2; j++)
		{
			foreach (BarabanInfo b in slot.barabansList)
			{
				for (int i = 0; i < b.subMarks.Length; i++) b.subMarks[i] = slot.jackpotsInfo[j].mark_id;
			}
			float before = player.get_monets();
			slot.Spin();
			Host.Run(3f);
			SpinResult r = slot.lastResult;
			if (j == 0)
			{
				// 25 x 50 + the add with this spin's 0.4375; the huge one keeps growing.
				Assert.Equal(1350.4375, r.tinyJackpotWin, 3);
				Assert.Equal(0f, r.hugeJackpotWin);
				Assert.Equal(0f, player.get_tiny_jackpot_add());
				Assert.Equal(200.4375, player.get_huge_jackpot_add(), 3);
				Assert.Equal("1250", hud.tinyJackpotAmountLabel.text);
				// 54 times the cost is a mega win, with its own sound.
				AudioSource[] fx = GameObject.Find("SoundManager").GetComponents<AudioSource>();
				Assert.Contains(fx, a => a.isPlaying && a.clip.name == "mega_win");
				Assert.DoesNotContain(fx, a => a.isPlaying && a.clip.name == "double_loop");
			}
			else
			{
				Assert.Equal(25f * 500 + 200.875f, r.hugeJackpotWin, 3);
				Assert.Equal(0f, player.get_huge_jackpot_add());
				Assert.Equal("12500", hud.hugeJackpotAmountLabel.text);
			}
			Assert.Equal(Mathf.Ceil(before - 25f + r.win), player.get_monets());
		}
	}

	[Fact]
	public void A_bent_line_is_drawn_as_quads_joined_where_their_edges_cross()
	{
		Slots();
		UISlotController slot = UISlotController.instance;
		LineInfo line = slot.linesInfo[3]; // pivots 0 1 2 1 0
		line.GenerateLine(slot);
		UILineRenderer lr = line.line_go.GetComponent<UILineRenderer>();

		// A point per reel on the line's cell, and one 200 beyond each end.
		Vector3[] p = lr.points;
		Assert.Equal(7, p.Length);
		for (int i = 0; i < 5; i++)
		{
			Assert.Equal(-400f + 200f * i, p[i + 1].x, 2);
			Assert.Equal(180f * (1 - line.pivots[i]), p[i + 1].y, 2);
		}
		Assert.Equal(p[1].x - 200f, p[0].x, 2);
		Assert.Equal(p[5].x + 200f, p[6].x, 2);

		BetterList<Vector3> verts = new BetterList<Vector3>();
		BetterList<Vector2> uvs = new BetterList<Vector2>();
		lr.OnFill(verts, uvs, new BetterList<Color32>());
		// One quad per segment, nothing under them; the whole texture is spread along the line.
		Assert.Equal(6 * 4, verts.size);
		Assert.Equal(new Vector2(0, 0), uvs[0]);
		Assert.Equal(new Vector2(1, 1), uvs[uvs.size - 2]);
		// The first segment is straight: its start is as wide as the line.
		Assert.Equal(40f, Vector3.Distance(verts[0], verts[1]), 2);
		for (int s = 0; s < 6; s++)
		{
			int q = 4 * s;
			// Corners 0 and 3 on one side of the segment, 1 and 2 on the other; each on its
			// segment's edge and, at a joint, on the neighbour's edge too (where the two cross).
			for (int side = 0; side < 2; side++)
			{
				float angle = side == 0 ? -90 : 90;
				Vector3 near = verts[q + side], far = verts[q + 3 - side];
				OnEdge(near, p[s], p[s + 1], angle);
				OnEdge(far, p[s], p[s + 1], angle);
				if (s > 0) Assert.Equal(verts[q - 1 - side], near);
				if (s < 5) OnEdge(far, p[s + 1], p[s + 2], angle);
				if (s == 0) Near(Edge(p[0], p[0], p[1], angle), near);
				if (s == 5) Near(Edge(p[6], p[5], p[6], angle), far);
			}
		}

		// A straight line's joints stay beside its points.
		line = slot.linesInfo[0]; // pivots 1 1 1 1 1
		line.GenerateLine(slot);
		lr = line.line_go.GetComponent<UILineRenderer>();
		verts = new BetterList<Vector3>();
		lr.OnFill(verts, new BetterList<Vector2>(), new BetterList<Color32>());
		for (int s = 0; s < 6; s++)
		{
			Near(Edge(lr.points[s + 1], lr.points[s], lr.points[s + 1], 90), verts[4 * s + 2]);
			Near(Edge(lr.points[s + 1], lr.points[s], lr.points[s + 1], -90), verts[4 * s + 3]);
		}
	}

	/// <summary>The point beside at, 20 to the left (90) or right (-90) of the segment a-b, on its edge (the line is 40 wide).</summary>
	static Vector3 Edge(Vector3 at, Vector3 a, Vector3 b, float angle)
	{
		Vector3 d = (b - a).normalized * 20f;
		return at + (angle > 0 ? new Vector3(-d.y, d.x) : new Vector3(d.y, -d.x));
	}

	static void OnEdge(Vector3 v, Vector3 a, Vector3 b, float angle)
	{
		Vector3 e = Edge(a, a, b, angle), d = (b - a).normalized;
		Assert.True(Mathf.Abs((v.x - e.x) * d.y - (v.y - e.y) * d.x) < 0.01f, v + " off the edge of " + a + "-" + b);
	}

	static void Near(Vector3 expected, Vector3 actual)
	{
		Assert.True(Mathf.Abs(expected.x - actual.x) < 0.01f && Mathf.Abs(expected.y - actual.y) < 0.01f, expected + " != " + actual);
	}
}
