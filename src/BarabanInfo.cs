/*
 * Holds one baraban parsed from JSON: its id, visible mark count, rotation direction, position and
 * a strip of mark ids. A parallel subMarks array starts zeroed and is filled by AddJackpotInfo.
 * Parse must run first, because it replaces subMarks.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class BarabanInfo {

	public byte id;
	public int marks_on_screen;
	public ERotateDirection rotate_direction;
	public byte[] marks = new byte[0];
	public byte[] subMarks = new byte[0];
	public Vector2 pos = Vector2.zero;

	#region Public methods

	public void Parse(OnePF.JSON json) {
		/*{
			"id": 0,
			"marks_on_screen": 4,
			"rotation_direction": "up",
			"x": 106.0,
			"y": 65.0,
			"marks": [9,8,7,1,1]
		}*/
		id = (byte)json.ToInt("id");
		marks_on_screen = json.ToInt("marks_on_screen");
		// The parse ignores case; an unknown direction string throws ArgumentException.
		rotate_direction = (ERotateDirection)System.Enum.Parse(typeof(ERotateDirection), json.ToString("rotation_direction"), true);

		int[] a = json.ToArray<int>("marks");
		marks = a.Select(x => (byte)x).ToArray();
		subMarks = new byte[marks.Length];

		pos.x = json.ToFloat("x");
		pos.y = json.ToFloat("y");
	}

	/// <summary>
	/// Takes count consecutive pairs from a random start and wraps around: 5 marks, start 3 and
	/// count 4 give indexes 3, 4, 0, 1. Empty marks throw for any positive count.
	/// </summary>
	public KeyValuePair<byte, byte>[] GetRandomRange(int count) {
		int start = Random.Range(0, marks.Length);
		KeyValuePair<byte, byte>[] res = new KeyValuePair<byte, byte>[count];
		for (int i = 0; i < count; i++) {
			res[i] = new KeyValuePair<byte, byte>(marks[start], subMarks[start]);
			start++;
			
			if (start >= marks.Length){
				start = 0;
			}
		}

		return res;
	}

	#endregion
}
