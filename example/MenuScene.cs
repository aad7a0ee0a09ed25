/*
 * The menu scene, and the parts that the menu, store and game scenes share: the purchase dialog,
 * the music, the ad caller and the loading screen.
 */
using UnityEngine;

public static partial class Scenes
{
	static void RegisterMenu()
	{
		Host.Register("menu", () => {
			Camera();
			AdCaller();
			// The title's loading prefab is built here, a fresh one for this scene.
			var title = Obj("Title").Add<Title>(t => t.loadingPrefab = LoadingPrefab());
			// Sound returns the new AudioSource: 0.3 s for the button clicks and 0.5 s for Play.
			title.fx_buttons = Sound(Obj("ButtonSound", 0, 0, title.gameObject));
			title.fx_play_button = Sound(Obj("PlaySound", 0, 0, title.gameObject), 0.5f);
			Obj("Goat", 0, -100).Add<PackedSprite>(s => { s.width = 40; s.height = 40; });
			Obj("Tree", 0, -140).Add<PackedSprite>(s => { s.width = 80; s.height = 60; });
			// Two frames at 0 fps never advance in the stub sprite, so the Play button stays on
			// frame 0.
			Button("PlayButton", title, "Play", 0, -14).animations = new[] { new UVAnimation("normal", 2, 0) };
			var sky = Obj("Sky", 0, 150);
			Obj("Clouds", 0, 0, sky).Add<TitleClouds>();
			Obj("Cloud01", 0, 0, sky).Add<PackedSprite>(s => { s.width = 320; s.height = 80; });
			Obj("Cloud02", 320, 0, sky).Add<PackedSprite>(s => { s.width = 320; s.height = 80; });
			var gui = Obj("GUI");
			Control<UIStateToggleBtn>("SoundButton", null, "", -120, 200, gui);
			// Each press flips the toggle's state, then invokes ToogleCannons on Title.
			Control<UIStateToggleBtn>("CannonToogleButton", title, "ToogleCannons", -60, -100, gui).gameObject.Add<CannonToogleController>();
			Label("CannonsLabel", -20, -100, gui).gameObject.Add<ItemQtyLabel>();
			Button("StoreButton", title, "Store", 60, -100, gui);
			Button("CreditsButton", title, "Credits", 120, 200, gui);
			Button("MoreGames", title, "MoreGames", 120, -200, gui);
			Music();
			// With no parent, this dialog stands at the scene root.
			Dialog();
			var banner = Obj("Banner", 0, 230).Add<Banner>();
			// The banner taps itself: its own UIButton invokes Tap on the Banner script.
			banner.gameObject.Add<UIButton>(b => { b.scriptWithMethodToInvoke = banner; b.methodToInvoke = "Tap"; });
			Obj("OfflineAd").Add<OfflineAd>();
		});
	}

	/// <summary>
	/// The object is tagged RevMob.
	/// </summary>
	static void AdCaller() { Obj("RevMob", tag: "RevMob").Add<CallRevMob>(); }

	static void Music()
	{
		var music = Obj("BG_Music");
		// The music is a 60 s clip that loops and starts playing at once.
		music.Add<AudioSource>(a => { a.clip = Clip("music", 60); a.loop = true; }).Play();
		music.Add<BG_Music>();
	}

	/// <summary>The purchase dialog, its buttons and message hidden.</summary>
	static PurchaseDialog Dialog(GameObject parent = null)
	{
		// The message and all four buttons start inactive.
		var dialog = Obj("PurchaseDialog", 0, 0, parent).Add<PurchaseDialog>();
		Label("Message", 0, 20, dialog.gameObject).gameObject.SetActive(false);
		Button("Button_Yes", dialog, "ButtonYes", -60, -30, dialog.gameObject).gameObject.SetActive(false);
		Button("Button_No", dialog, "ButtonNo", 60, -30, dialog.gameObject).gameObject.SetActive(false);
		Button("Button_Ok", dialog, "ButtonOk", 0, -30, dialog.gameObject).gameObject.SetActive(false);
		return dialog;
	}

	static Loading LoadingPrefab()
	{
		// The Loading returned is the one on the object passed to Host.Prefab.
		var loading = Obj("Loading").Add<Loading>();
		loading.gameObject.Add<PackedSprite>(s => { s.width = 320; s.height = 480; });
		Obj("GoatSleep", 0, 0, loading.gameObject).Add<PackedSprite>(s => {
			s.width = 40;
			s.height = 30;
			// The sleeping goat has two one-frame animations, "sleep" and "cannon".
			s.animations = new[] { new UVAnimation("sleep"), new UVAnimation("cannon") };
		});
		Host.Prefab(loading.gameObject);
		return loading;
	}
}
