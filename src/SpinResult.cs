using System.Collections.Generic;

/// <summary>
/// What one spin drew and paid: the marks each reel shows, the won lines and the win.
/// </summary>
public class SpinResult
{
	/// <summary>
	/// Reel index -> the marks it shows, top row first.
	/// </summary>
	public Dictionary<int, MarkInfo[]> table = new Dictionary<int, MarkInfo[]> ();
	public List<WonLineInfo> wonLines = new List<WonLineInfo> ();

	public float bet;
	public int lines;
	public float cost;

	/// <summary>
	/// Everything credited: the lines' scores plus the jackpots.
	/// </summary>
	public float win;
	public float linesWin;
	public float tinyJackpotWin;
	public float hugeJackpotWin;
	public bool tinyJackpot;
	public bool hugeJackpot;

	public SpinResult (float bet, int lines)
	{
		this.bet = bet;
		this.lines = lines;
		cost = bet * lines;
	}

	/// <summary>
	/// One paying line: its lead mark, how deep the match went and what it pays.
	/// </summary>
	public class WonLineInfo
	{
		public LineInfo line;
		public MarkInfo leadMark;
		public int deep;
		/// <summary>
		/// Won by a group or arranged colours, so every reel of the line is animated.
		/// </summary>
		public bool any;
		public float score;
		public List<UIBarabanSprite> wildMarks = new List<UIBarabanSprite> ();

		public WonLineInfo (LineInfo line, MarkInfo leadMark, int deep, bool any, float score, List<UIBarabanSprite> wildMarks)
		{
			this.line = line;
			this.leadMark = leadMark;
			this.deep = deep;
			this.any = any;
			this.score = score;
			if (wildMarks != null) {
				this.wildMarks = wildMarks;
			}
		}
	}
}
