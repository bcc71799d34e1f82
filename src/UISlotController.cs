using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The slot machine on the slots screen (beside a UIPanel). Reads the slot data, builds the reels,
/// spins them, pays the played lines and the jackpots, and keeps the bet and lines buttons.
/// </summary>
public class UISlotController : MonoBehaviour
{
	public static UISlotController instance;

	public delegate void Event();

	public static event Event OnSpinEvent;
	public static event Event OnStopEvent;
	public static event Event OnSpinCancelEvent;
	public static event Event OnInitTinyJackpotEvent;
	public static event Event OnInitHugeJackpotEvent;

	/// <summary>
	/// True from a spin's charge until its reels have stopped and it is paid.
	/// </summary>
	public static bool isPlaying;

	public UIAtlas marksAtlas;
	public UIAtlas blurMarksAtlas;

	/// <summary>
	/// The slot data; without one it is loaded from Resources by dataName.
	/// </summary>
	public TextAsset slotData;
	public string dataName = "slot_data";

	public LinesManager m_lines_manager = new LinesManager ();

	public UIBaraban[] barabans = new UIBaraban[0];

	public UILabel betLabel;
	public UILabel linesLabel;

	public float cellWidth = 180f;
	public float cellHeight = 180f;
	/// <summary>
	/// The first reel turns this long; each next one stops stopDelay later.
	/// </summary>
	public float spinTime = 1f;
	public float stopDelay = 0.2f;
	/// <summary>
	/// Pause before the next spin in auto mode, longer when lines are shown.
	/// </summary>
	public float autoSpinDelay = 0.5f;
	public float autoSpinWinDelay = 1.5f;

	public SpinResult lastResult;

	// The slot data, by id.
	public Dictionary<int, MarkInfo> marksInfo = new Dictionary<int, MarkInfo> ();
	public Dictionary<int, AnimationInfo> animationsInfo = new Dictionary<int, AnimationInfo> ();
	public Dictionary<int, BarabanInfo> barabansInfo = new Dictionary<int, BarabanInfo> ();
	public List<BarabanInfo> barabansList = new List<BarabanInfo> ();
	public List<LineInfo> linesInfo = new List<LineInfo> ();
	public List<ReplaceInfo> replacesInfo = new List<ReplaceInfo> ();
	public List<AddJackpotInfo> jackpotsInfo = new List<AddJackpotInfo> ();

	bool m_built;
	int m_stopped;
	int m_lines_showing;

	/// <summary>
	/// Holds the texture the won lines are drawn with.
	/// </summary>
	[Serializable]
	public class LinesManager
	{
		public Texture winLinesTex;
	}

	void Awake ()
	{
		instance = this;
		Build ();
	}

	void Start ()
	{
		// Atlases set after Awake (by the screen or a test) reach the marks here.
		ApplyAtlases ();
		UpdateBetLabels ();
	}

	void OnDestroy ()
	{
		if (instance == this) {
			instance = null;
			isPlaying = false;
			UISpinButton.AutoMode = false;
		}
	}

	#region Data

	/// <summary>
	/// Reads the slot data and builds one reel per baraban; runs once.
	/// </summary>
	public void Build ()
	{
		if (m_built) return;
		m_built = true;

		if (slotData == null) {
			slotData = Resources.Load (dataName) as TextAsset;
		}
		if (slotData == null) {
			Debug.LogError ("UISlotController: no slot data '" + dataName + "'");
			return;
		}

		Parse (new OnePF.JSON (slotData.text));

		if (m_lines_manager == null) {
			m_lines_manager = new LinesManager ();
		}
		if (m_lines_manager.winLinesTex == null) {
			// A plain white texture: the lines take their colour from LineInfo.
			m_lines_manager.winLinesTex = Resources.Load ("win_lines", typeof(Texture)) as Texture;
			if (m_lines_manager.winLinesTex == null) {
				m_lines_manager.winLinesTex = new Texture2D (4, 4);
			}
		}

		BuildBarabans ();
		ApplyAtlases ();
	}

	void Parse (OnePF.JSON json)
	{
		OnePF.JSON[] animations = json.ToArray<OnePF.JSON> ("animations");
		for (int i = 0; i < animations.Length; i++) {
			AnimationInfo ai = new AnimationInfo (animations[i]);
			animationsInfo[ai.id] = ai;
		}

		OnePF.JSON[] marks = json.ToArray<OnePF.JSON> ("marks");
		for (int i = 0; i < marks.Length; i++) {
			MarkInfo mi = new MarkInfo (marks[i]);
			// A mark names its animation by id.
			if (marks[i].fields.ContainsKey ("animation")) {
				AnimationInfo ai;
				if (animationsInfo.TryGetValue (marks[i].ToInt ("animation"), out ai)) {
					mi.animationInfo = ai;
				}
			}
			marksInfo[mi.id] = mi;
		}

		OnePF.JSON[] barabans_json = json.ToArray<OnePF.JSON> ("barabans");
		for (int i = 0; i < barabans_json.Length; i++) {
			BarabanInfo bi = new BarabanInfo ();
			bi.Parse (barabans_json[i]);
			barabansInfo[bi.id] = bi;
			barabansList.Add (bi);
		}

		OnePF.JSON[] lines = json.ToArray<OnePF.JSON> ("lines");
		for (int i = 0; i < lines.Length; i++) {
			linesInfo.Add (new LineInfo (lines[i]));
		}

		OnePF.JSON[] rations = json.ToArray<OnePF.JSON> ("rations");
		for (int i = 0; i < rations.Length; i++) {
			RationInfo ri = new RationInfo (rations[i]);
			MarkInfo mi;
			if (marksInfo.TryGetValue (ri.id, out mi)) {
				mi.rationInfo = ri;
			} else {
				Debug.LogError ("UISlotController: a ration for no mark " + ri.id);
			}
		}

		OnePF.JSON[] replaces = json.ToArray<OnePF.JSON> ("replaces");
		for (int i = 0; i < replaces.Length; i++) {
			replacesInfo.Add (new ReplaceInfo (replaces[i], barabansInfo, marksInfo));
		}

		// Jackpots write the barabans' subMarks, so they come after the barabans.
		OnePF.JSON[] jackpots = json.ToArray<OnePF.JSON> ("jackpots");
		for (int i = 0; i < jackpots.Length; i++) {
			jackpotsInfo.Add (new AddJackpotInfo (jackpots[i], barabansInfo, marksInfo));
		}
	}

	void BuildBarabans ()
	{
		barabans = new UIBaraban[barabansList.Count];

		for (int i = 0; i < barabansList.Count; i++) {
			GameObject go = new GameObject ("Baraban_" + barabansList[i].id);
			go.transform.parent = transform;
			go.transform.localScale = Vector3.one;

			UIBaraban baraban = go.AddComponent<UIBaraban> ();
			baraban.Init (barabansList[i], marksInfo, cellWidth, cellHeight);
			barabans[i] = baraban;
		}
	}

	void ApplyAtlases ()
	{
		foreach (MarkInfo mi in marksInfo.Values) {
			mi.SetAtlas ();
		}
		foreach (UIBaraban b in barabans) {
			if (b != null) b.Refresh ();
		}
	}

	#endregion

	#region Spin

	public void Spin ()
	{
		if (isPlaying || instance != this) return;

		Player player = World.player;
		float bet = player.get_last_bet ();
		int lines = player.get_last_bet_lines ();
		float cost = bet * lines;

		if (player.get_monets () < cost) {
			SetAutoSpinMode (false);
			if (OnSpinCancelEvent != null) {
				OnSpinCancelEvent ();
			}
			return;
		}

		isPlaying = true;

		player.update_monets (-cost);
		player.update_num_bets (1);
		player.update_total_bets (cost);
		PlayerPrefs.SetInt (Player.TOTAL_SPIN, PlayerPrefs.GetInt (Player.TOTAL_SPIN, 0) + 1);
		PlayerPrefs.Save ();

		AddExperience (player, cost);

		SpinResult result = new SpinResult (bet, lines);
		lastResult = result;

		// Held extra marks: one of each kind the data can place goes on the strips for this draw.
		List<ReplaceInfo> used = new List<ReplaceInfo> ();
		foreach (ReplaceInfo ri in replacesInfo) {
			if (HeldExtraCount (player, ri.markType) > 0 && !UsedType (used, ri.markType)) {
				used.Add (ri);
			}
		}
		foreach (ReplaceInfo ri in used) {
			ri.MakeReplace (barabansInfo, false);
		}

		ShowWin (0);

		if (OnSpinEvent != null) {
			OnSpinEvent ();
		}

		for (int i = 0; i < barabans.Length; i++) {
			result.table[i] = Draw (barabans[i].barabanInfo);
		}

		foreach (ReplaceInfo ri in used) {
			ri.MakeReplace (barabansInfo, true);
			UseExtra (player, ri.markType);
		}

		SoundManager.PlayFX ("reel_spin");
		StartCoroutine (SpinCoroutine (result));
	}

	void AddExperience (Player player, float value)
	{
		player.update_experience (value);

		float need = GameData.experience_for_levelup (player.get_level ());
		while (need > 0 && player.get_experience () >= need) {
			int level = player.update_level ();
			player.update_experience (-need);
			player.update_monets (GameData.revard_for_levelup (level));
			need = GameData.experience_for_levelup (level);
		}
	}

	static int HeldExtraCount (Player player, EExtraMarkType type)
	{
		switch (type) {
			case EExtraMarkType.wild:
				return player.get_extra_wild_count ();
			case EExtraMarkType.bonus:
				return player.get_extra_bonus_count ();
		}
		return 0;
	}

	static bool UsedType (List<ReplaceInfo> used, EExtraMarkType type)
	{
		foreach (ReplaceInfo ri in used) {
			if (ri.markType == type) return true;
		}
		return false;
	}

	void UseExtra (Player player, EExtraMarkType type)
	{
		switch (type) {
			case EExtraMarkType.wild:
				player.update_extra_wild_count (-1);
				break;
			case EExtraMarkType.bonus:
				player.update_extra_bonus_count (-1);
				break;
		}

		ScreenSlots screen = ScreenManager.get_current_screen () as ScreenSlots;
		if (screen != null && screen.extraAnimations != null) {
			foreach (UIExtraAnimation ea in screen.extraAnimations) {
				if (ea != null && ea.mark_type == type) {
					ea.Play ();
				}
			}
		}
	}

	/// <summary>
	/// The marks one reel window shows; a cell with a jackpot sub-mark gets its own copy of the
	/// mark carrying a copy of the sub-mark.
	/// </summary>
	MarkInfo[] Draw (BarabanInfo info)
	{
		KeyValuePair<byte, byte>[] range = info.GetRandomRange (info.marks_on_screen);
		MarkInfo[] shown = new MarkInfo[range.Length];

		for (int i = 0; i < range.Length; i++) {
			MarkInfo mark = marksInfo[range[i].Key];
			MarkInfo sub;

			if (range[i].Value != 0 && marksInfo.TryGetValue (range[i].Value, out sub)) {
				mark = (MarkInfo)mark.Clone ();
				mark.subMarkInfo = (MarkInfo)sub.Clone ();
			}
			shown[i] = mark;
		}

		return shown;
	}

	IEnumerator SpinCoroutine (SpinResult result)
	{
		m_stopped = 0;
		float longest = 0;

		for (int i = 0; i < barabans.Length; i++) {
			float duration = spinTime + i * stopDelay;
			longest = Mathf.Max (longest, duration);
			barabans[i].Spin (result.table[i], duration, OnBarabanStopped);
		}

		// A reel that can't run its own coroutine (inactive) must not hold the machine.
		float time = 0;
		while (m_stopped < barabans.Length && time < longest + 1f) {
			time += Time.deltaTime;
			yield return null;
		}
		for (int i = 0; i < barabans.Length; i++) {
			barabans[i].SetMarks (result.table[i]);
		}

		bool won = OnSpinEnd (result);

		if (UISpinButton.AutoMode) {
			// Won lines get their time to show (they report OnEndLineAnimation), 3 s at most.
			float wait = won ? autoSpinWinDelay : autoSpinDelay;
			float t = 0;
			while (t < wait || (m_lines_showing > 0 && t < 3f)) {
				t += Time.deltaTime;
				yield return null;
			}
			if (UISpinButton.AutoMode && !isPlaying) {
				Spin ();
			}
		}
	}

	void OnBarabanStopped ()
	{
		m_stopped++;
	}

	/// <summary>
	/// Pays the stopped spin; true when anything was won.
	/// </summary>
	bool OnSpinEnd (SpinResult result)
	{
		Player player = World.player;
		int played = Mathf.Min (result.lines, linesInfo.Count);

		for (int l = 0; l < played; l++) {
			SpinResult.WonLineInfo won = CheckLine (linesInfo[l], result.table, result.bet);
			if (won != null) {
				result.wonLines.Add (won);
				result.linesWin += won.score;
			}
		}

		CheckJackpots (result, played);

		result.win = result.linesWin + result.tinyJackpotWin + result.hugeJackpotWin;

		m_lines_showing = 0;
		foreach (SpinResult.WonLineInfo won in result.wonLines) {
			won.line.ShowLine (this, won, gameObject);
			m_lines_showing++;
		}

		if (result.win > 0) {
			player.update_monets (result.win);
			player.update_total_wins (result.win);
			player.ceil_monets ();
			SoundManager.PlayFX ("win");
		}
		ShowWin (result.win);

		if (result.cost > 0) {
			if (result.win >= 30f * result.cost) {
				SoundManager.PlayFX ("mega_win");
				WindowManager.show_window (EGameWindow.wnd_mega_win, new float[]{ result.win, result.win / result.cost, 10, 30 });
			} else if (result.win >= 10f * result.cost) {
				SoundManager.PlayFX ("double_loop");
				WindowManager.show_window (EGameWindow.wnd_big_win, new float[]{ result.win, result.win / result.cost, 10, 30 });
			}
		}

		int ad_every = PlayerPrefs.GetInt (Player.AD_EVERY_SPIN, 0);
		if (ad_every > 0 && PlayerPrefs.GetInt (Player.TOTAL_SPIN, 0) % ad_every == 0) {
			AdsManager.ShowStatic ();
		}

		isPlaying = false;

		if (OnStopEvent != null) {
			OnStopEvent ();
		}

		return result.win > 0;
	}

	/// <summary>
	/// What line pays on table at bet: bet x the lead mark's ration at the match depth x its
	/// multiple. Null when it pays nothing.
	/// </summary>
	public SpinResult.WonLineInfo CheckLine (LineInfo line, Dictionary<int, MarkInfo[]> table, float bet)
	{
		MarkInfo mark = null;
		EExtraMarkGroup anyGroup = EExtraMarkGroup.none;
		bool arrangedColor = true;
		List<UIBarabanSprite> wildMarks = new List<UIBarabanSprite> ();

		int deep = line.CheckWonDeep (table, ref mark, ref anyGroup, ref arrangedColor, ref wildMarks);

		// Depth 0 is the first reel alone.
		if (deep <= 0 || mark == null || mark.rationInfo == null) return null;

		float score = bet * mark.rationInfo.GetRation (deep) * mark.multiple;
		if (score <= 0) return null;

		// A line won by a group or arranged colours shows every reel, not just the lead mark's.
		bool any = false;
		if (mark.markType != EExtraMarkType.cherry) {
			any = arrangedColor;
			for (int i = 0; i <= deep && i < line.pivots.Length && !any; i++) {
				MarkInfo m = table[i][line.pivots[i]];
				if (m.id != mark.id && m.markType != EExtraMarkType.wild) any = true;
			}
		}

		return new SpinResult.WonLineInfo (line, mark, deep, any, score, wildMarks);
	}

	/// <summary>
	/// A played line whose every reel shows a jackpot's sub-mark wins it, once a spin: the first
	/// jackpot is the tiny one, the second the huge one.
	/// </summary>
	void CheckJackpots (SpinResult result, int played)
	{
		ScreenSlots screen = ScreenManager.get_current_screen () as ScreenSlots;
		LobbyHudHandler hud = screen != null ? screen.lobbyHudHandler : null;
		Player player = World.player;

		for (int j = 0; j < jackpotsInfo.Count && j < 2; j++) {
			bool hit = false;
			for (int l = 0; l < played && !hit; l++) {
				hit = LineHasJackpot (linesInfo[l], result.table, jackpotsInfo[j].mark_id);
			}
			if (!hit) continue;

			if (j == 0) {
				int multi = hud != null ? hud.multiTiny : 0;
				result.tinyJackpot = true;
				result.tinyJackpotWin = result.cost * multi + player.get_tiny_jackpot_add ();
				player.set_tiny_jackpot_add (0);
				if (OnInitTinyJackpotEvent != null) {
					OnInitTinyJackpotEvent ();
				}
			} else {
				int multi = hud != null ? hud.multiHuge : 0;
				result.hugeJackpot = true;
				result.hugeJackpotWin = result.cost * multi + player.get_huge_jackpot_add ();
				player.set_huge_jackpot_add (0);
				if (OnInitHugeJackpotEvent != null) {
					OnInitHugeJackpotEvent ();
				}
			}
		}
	}

	public static bool LineHasJackpot (LineInfo line, Dictionary<int, MarkInfo[]> table, byte jackpot_id)
	{
		if (line.pivots.Length == 0) return false;

		for (int i = 0; i < line.pivots.Length; i++) {
			MarkInfo[] marks;
			if (!table.TryGetValue (i, out marks) || line.pivots[i] >= marks.Length) return false;

			MarkInfo sub = marks[line.pivots[i]].subMarkInfo;
			if (sub == null || sub.id != jackpot_id) return false;
		}
		return true;
	}

	void ShowWin (float win)
	{
		ScreenSlots screen = ScreenManager.get_current_screen () as ScreenSlots;
		if (screen != null && screen.winLabel != null) {
			screen.winLabel.text = string.Format ("{0:0.##}", win);
		}
	}

	void OnEndLineAnimation ()
	{
		if (m_lines_showing > 0) m_lines_showing--;
	}

	public void SetAutoSpinMode (bool on)
	{
		UISpinButton.AutoMode = on;
		if (on && !isPlaying) {
			Spin ();
		} else if (!on && !isPlaying && OnStopEvent != null) {
			// Between auto spins nothing else frees the handle that the last stop left locked.
			OnStopEvent ();
		}
	}

	#endregion

	#region Bet buttons

	public void on_button_bet ()
	{
		if (isPlaying) return;

		Player player = World.player;
		player.set_last_bet (GameData.next_bet (player.get_last_bet (), player.get_level ()));
		UpdateBetLabels ();
	}

	public void on_button_lines ()
	{
		if (isPlaying) return;

		Player player = World.player;
		int lines = player.get_last_bet_lines () + 1;
		if (lines > GameData.max_lines (player.get_level ())) {
			lines = 1;
		}
		player.set_last_bet_lines (lines);
		UpdateBetLabels ();
		ShowPlayedLines ();
	}

	public void on_button_max_bet ()
	{
		if (isPlaying) return;

		Player player = World.player;
		int level = player.get_level ();
		player.set_last_bet (GameData.max_bet (level));
		player.set_last_bet_lines (GameData.max_lines (level));
		UpdateBetLabels ();
	}

	/// <summary>
	/// Flashes the lines that a spin now plays.
	/// </summary>
	void ShowPlayedLines ()
	{
		int played = Mathf.Min (World.player.get_last_bet_lines (), linesInfo.Count);
		for (int i = 0; i < played; i++) {
			linesInfo[i].ShowLine (this);
		}
	}

	void UpdateBetLabels ()
	{
		if (World.player == null) return;

		if (betLabel != null) {
			betLabel.text = string.Format ("{0:0.##}", World.player.get_last_bet ());
		}
		if (linesLabel != null) {
			linesLabel.text = World.player.get_last_bet_lines ().ToString ();
		}
	}

	#endregion
}
