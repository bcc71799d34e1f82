/*
 * Exercises single game scripts frame by frame through the test host, each test on the fresh scene
 * and preferences GameTest gives it. A test builds by hand the objects a script needs, feeds it
 * input and time through SendMessage, Input.mousePosition and Host.Run or Host.Step, then checks
 * the labels, transforms, particles and coins the script leaves.
 */
using UnityEngine;
using Xunit;

public class ComponentTests : GameTest
{
	/// <summary>
	/// Counts the OnClick messages its object receives, so a test can see whether another script on
	/// the object clicked it.
	/// </summary>
	class ClickCounter : MonoBehaviour
	{
		public int clicks;

		void OnClick() { clicks++; }
	}

	[Fact]
	public void A_far_enough_handle_pull_spins_and_a_short_one_does_not()
	{
		// The slots prefab must be registered before Boot loads it; the asserts below take 200000
		// coins as the balance right after this boot.
		SlotsPrefab();
		Boot();
		GameObject go = new GameObject("HandleStick");
		UISprite stick = go.AddComponent<UISprite>();
		HandelAnimationCotroller handle = go.AddComponent<HandelAnimationCotroller>();
		handle.handleAtlas = new GameObject("HandleAtlas").AddComponent<UIAtlas>();
		for (int i = 0; i < 20; i++) handle.handleAtlas.spriteList.Add(new UISpriteData());
		handle.ballSprite = new GameObject("Ball").AddComponent<UISprite>();
		Host.Step(0.1f);

		// Each drag is pressed, pulled down over a few frames and released.
		void Pull(float drag)
		{
			// The press is held at y 500 for 0.1 s and the pointer is then moved down by drag for
			// another 0.1 s, so several frames see the start point before the pulled one.
			Input.mousePosition = new Vector3(0, 500);
			go.SendMessage("OnPress", true);
			Host.Run(0.1f);
			Input.mousePosition = new Vector3(0, 500 - drag);
			Host.Run(0.1f);
			go.SendMessage("OnPress", false);
			Host.Step(0.02f);
		}
		// A 30-pixel pull is too short: the stick stays on its first sprite, nothing spins and no
		// coins go; a 150-pixel pull spins for 25 coins.
		Pull(30f);
		Assert.Equal("handle stick_01", stick.spriteName);
		Assert.False(UISlotController.isPlaying);
		Assert.Equal(200000f, World.player.get_monets());
		Pull(150f);
		Assert.True(UISlotController.isPlaying);
		Assert.Equal(200000f - 25f, World.player.get_monets());

		// Auto-spin turned off in the pause after its spin frees the handle again.
		UISlotController.instance.SetAutoSpinMode(true);
		RunUntil(() => !UISlotController.isPlaying);
		UISlotController.instance.SetAutoSpinMode(false);
		float coins = World.player.get_monets();
		Pull(150f);
		Assert.True(UISlotController.isPlaying);
		Assert.Equal(coins - 25f, World.player.get_monets());
	}

	[Fact]
	public void Payout_press_grows_and_lowers_the_button_and_release_puts_it_back()
	{
		GameObject go = new GameObject("Payout");
		go.transform.localPosition = new Vector3(10, 20, 0);
		go.AddComponent<Payout>();
		Host.Step(0.1f);

		// While pressed, the button grows to 1.44 and moves from (10, 20, 0) to (10, -146, -200),
		// 166 lower and 200 nearer; release restores both.
		go.SendMessage("OnPress", true);
		Host.Run(0.3f);
		Assert.Equal(new Vector3(1.44f, 1.44f, 0), go.transform.localScale);
		Assert.Equal(new Vector3(10, -146, -200), go.transform.localPosition);
		go.SendMessage("OnPress", false);
		Host.Run(0.3f);
		Assert.Equal(Vector3.one, go.transform.localScale);
		Assert.Equal(new Vector3(10, 20, 0), go.transform.localPosition);
	}

	[Fact]
	public void LightsPath_lays_out_its_copies_dis_apart_with_alternating_materials()
	{
		GameObject row = new GameObject("Row");
		LightsPath path = Child<LightsPath>(row, "Path");
		path.transform.localPosition = new Vector3(5, 7, 0);
		path.prelight = new GameObject("Light");
		path.prelight.AddComponent<UITexture>();
		path.dis = 10;
		path.amount = 3;
		path.diraction = new Vector2(1, -1);
		path.mat1 = new Material(Shader.Find("Unlit"));
		path.mat2 = new Material(Shader.Find("Unlit"));
		Host.Step(0.1f);

		// Four children: the Path itself and its three copies, child i+1 being copy i at the
		// path's position plus i times dis along diraction, e.g. copy 2 at (25, -13, 0), mat1 on
		// even copies and mat2 on odd.
		Assert.Equal(4, row.transform.childCount);
		for (int i = 0; i < 3; i++)
		{
			Transform light = row.transform.GetChild(i + 1);
			Assert.Equal(new Vector3(5 + 10 * i, 7 - 10 * i, 0), light.localPosition);
			Assert.Same(i % 2 == 0 ? path.mat1 : path.mat2, light.GetComponent<UITexture>().material);
		}
	}

	[Fact]
	public void UIButtonTimer_counts_down_and_clicks_once_below_1()
	{
		GameObject go = new GameObject("Button");
		UIButtonTimer timer = go.AddComponent<UIButtonTimer>();
		timer.timer = 3;
		timer.timerLabel = Child<UILabel>(go, "Count");
		ClickCounter counter = go.AddComponent<ClickCounter>();

		// Counting down from 3, the label reads "1" at 1.9 s with no click yet; by 3.9 s exactly
		// one click must have come.
		Host.Run(1.9f);
		Assert.Equal("1", timer.timerLabel.text);
		Assert.Equal(0, counter.clicks);
		Host.Run(2f);
		Assert.Equal(1, counter.clicks);
	}

	[Fact]
	public void FPSCounter_shows_the_frames_per_second_of_the_last_interval()
	{
		FPSCounter fps = new GameObject("Fps").AddComponent<FPSCounter>();
		fps.label = Child<UILabel>(fps.gameObject, "Label");
		// 72 frames of 1/60 s; the label must read 60 to one decimal place.
		Host.Run(1.2f, 1f / 60f);
		Assert.Equal(60f, float.Parse(fps.label.text, System.Globalization.CultureInfo.InvariantCulture), 1);
	}

	[Fact]
	public void Destroy_fades_the_particles_after_6_s_and_destroys_the_object()
	{
		GameObject go = new GameObject("Sparks");
		ParticleSystem ps = go.AddComponent<ParticleSystem>();
		go.AddComponent<Destroy>();
		Host.Run(5.9f);
		Assert.Equal(Color.white, ps.startColor);

		Host.Run(0.5f);
		Assert.Equal(Color.clear, ps.startColor);
		ParticleSystem.Particle[] particles = new ParticleSystem.Particle[ps.maxParticles];
		int alive = ps.GetParticles(particles);
		Assert.True(alive > 0);
		for (int i = 0; i < alive; i++) Assert.True(particles[i].startColor.a < 128);
		Assert.True(go != null);

		Host.Run(1f);
		Assert.True(go == null);
	}

	[Fact]
	public void ExtraMarkCountWnd_labels_follow_the_players_extra_counts_while_it_lives()
	{
		// Set before Boot so the player it loads starts with 5 scatters.
		PlayerPrefs.SetInt(Player.KEY_EXTRA_SCATTER_COUNT, 5);
		Boot();
		ExtraMarkCountWndController wnd = new GameObject("Extras").AddComponent<ExtraMarkCountWndController>();
		wnd.labelScatterCount = Child<UILabel>(wnd.gameObject, "Scatter");
		wnd.labelWildCount = Child<UILabel>(wnd.gameObject, "Wild");
		wnd.labelBonusCount = Child<UILabel>(wnd.gameObject, "Bonus");
		Host.Step(0.1f);
		Assert.Equal("5", wnd.labelScatterCount.text);
		Assert.Equal("0", wnd.labelWildCount.text);

		// No frame is stepped here, so the window must update its labels as soon as the counts
		// change.
		World.player.update_extra_wild_count(2);
		World.player.update_extra_bonus_count(3);
		Assert.Equal("2", wnd.labelWildCount.text);
		Assert.Equal("3", wnd.labelBonusCount.text);

		// A closed window no longer follows the counts.
		UILabel wild = wnd.labelWildCount;
		Object.Destroy(wnd.gameObject);
		Host.Step(0.1f);
		World.player.update_extra_wild_count(1);
		Assert.Equal("2", wild.text);
	}
}
