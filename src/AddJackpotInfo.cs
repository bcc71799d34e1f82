/*
 * Reads a jackpot mark id from JSON and writes it into the subMarks of each listed baraban, at
 * every listed position.
 */
#pragma warning disable 0649
using OnePF;

public class AddJackpotInfo {
    public byte mark_id;

	/*{
		"id": 0,
		"barabans": [{
			"baraban_id": 0,
			"marks": [2]},
		]
	}*/

    public AddJackpotInfo(JSON json, System.Collections.Generic.Dictionary<int, BarabanInfo> barabans, System.Collections.Generic.Dictionary<int, MarkInfo> marks_info) {
        mark_id = (byte)json.ToInt("id");
        JSON[] json_barabans = json.ToArray<JSON>("barabans");
        for (int b = 0; b < json_barabans.Length; b++) {
            int bi = json_barabans[b].ToInt("baraban_id");
            int[] marks = json_barabans[b].ToArray<int>("marks");
            for (int m = 0; m < marks.Length; m++) {
                // A baraban id missing from the dictionary throws KeyNotFoundException, and a
                // position past the end of subMarks throws IndexOutOfRangeException.
                barabans[bi].subMarks[marks[m]] = mark_id;
            }
        }
    }
}
