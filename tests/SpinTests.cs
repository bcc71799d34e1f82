/*
 * Checks that a spin charges its cost and pays its won lines, recomputing the expected payout here
 * from each played line's depth and the lead mark's ration. It also checks that a spin without
 * enough coins is cancelled, and that a spin which pushes experience past the level threshold
 * levels the player up.
 */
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
			// Fresh state for each line, so one line's lead mark, group and wilds never carry into
			// the next.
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
			// The balance is compared after rounding up, since ration payouts can be fractional.
			Assert.Equal(Mathf.Ceil(before - r.cost + LinesPay(r)), World.player.get_monets());
		}
	}

	[Fact]
	public void A_spin_short_of_coins_is_cancelled_and_one_reaching_the_level_cost_levels_up()
	{
		SlotsPrefab();
		Boot();
		UISlotController slot = UISlotController.instance;
		Player player = World.player;
		int cancelled = 0;
		UISlotController.OnSpinCancelEvent += delegate { cancelled++; };
		// Leaves 20 coins, short of the 25 cost (bet 5 on 5 lines).
		player.update_monets(20f - player.get_monets());
		// Auto mode is switched on so the test can see the cancel turn it off.
		UISpinButton.AutoMode = true;
		slot.Spin();
		Assert.Equal(1, cancelled);
		Assert.False(UISlotController.isPlaying);
		Assert.False(UISpinButton.AutoMode);
		Assert.Equal(20f, player.get_monets());
		Assert.Equal(0f, player.get_experience());

		// 4990 + this spin's 25 passes level 1's 5000: level 2 with 15 over, and 2 x 250 paid.
		player.update_monets(1000f);
		player.update_experience(4990f);
		slot.Spin();
		Host.Run(3f);
		Assert.Equal(2, player.get_level());
		Assert.Equal(15f, player.get_experience(), 3);
		// 1020 is the 20 left over plus the 1000 just added.
		Assert.Equal(Mathf.Ceil(1020f - 25f + 500f + LinesPay(slot.lastResult)), player.get_monets());
		LobbyHudHandler hud = ((ScreenSlots)ScreenManager.get_current_screen()).lobbyHudHandler;
		Assert.Equal("2", hud.labelLevel.text);
		Assert.Equal(15f / GameData.experience_for_levelup(2), hud.expProgress.value, 5);
	}
}
