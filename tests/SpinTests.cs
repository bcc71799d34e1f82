using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class SpinTests : GameTest
{
	/// <summary>What the played lines of the drawn table pay, computed here from the rations.</summary>
	static float LinesPay(SpinResult r)
	{
		float pay = 0;
		List<LineInfo> lines = UISlotController.instance.linesInfo;
		for (int i = 0; i < r.lines && i < lines.Count; i++)
		{
			MarkInfo mark = null;
			EExtraMarkGroup group = EExtraMarkGroup.none;
			bool arranged = true;
			List<UIBarabanSprite> wilds = new List<UIBarabanSprite>();
			int deep = lines[i].CheckWonDeep(r.table, ref mark, ref group, ref arranged, ref wilds);
			if (deep > 0 && mark.rationInfo != null) pay += r.bet * mark.rationInfo.GetRation(deep) * mark.multiple;
		}
		return pay;
	}

	[Fact]
	public void A_spin_charges_the_cost_and_pays_the_won_lines()
	{
		SlotsPrefab();
		Boot();
		for (int i = 0; i < 5; i++)
		{
			float before = World.player.get_monets();
			UISlotController.instance.Spin();
			Host.Run(3f);
			SpinResult r = UISlotController.instance.lastResult;
			Assert.False(UISlotController.isPlaying);
			Assert.Equal(25f, r.cost);
			Assert.Equal(Mathf.Ceil(before - r.cost + LinesPay(r)), World.player.get_monets());
		}
	}
}
