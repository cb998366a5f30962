/*
 * Scene 1, "MainMenu": the level-select map. The camera rig (LEVELCamera) with its touch and swipe
 * scripts, the scene controller, the menu sounds, the player model walking between 100 mission
 * points along 111 waypoints, the shop's render model, the billboard, and the UI on UIHolder: the
 * top bar, the bottom buttons, the menu tutorial, and the mission, shop, settings, leaderboard,
 * login, earn coins and error panels with every button wired to its handler. Built in code as the
 * editor's scene would hold it; art is left out.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

using static SceneParts;

public static class MainMenuScene {

	/// <summary>
	/// Waypoints must equal Missions plus the bends the loop in Build adds. Bends come at i = 4,
	/// 13, 22, …, 94, which is 11 of them, so 100 + 11 = 111. If Missions changes without this
	/// count, AddWaypoint writes past the waypoint arrays and throws, or leaves null slots at their
	/// end.
	/// </summary>
	const int Missions = 100, Waypoints = 111;
	/// <summary>Map distance between two mission points, as TouchCameraControl's bound assumes.</summary>
	const float MissionSpacing = 11.27f;

	/// <summary>
	/// Builds the map, the models and the UI, then hands each component the references it needs.
	/// The order of steps matters. The player model comes before the shop model, which copies its
	/// ClothConfiguration. The top bar labels exist on menu before BuildShop reads menu.coinsText
	/// and menu.kissesText. Every panel is built inactive, so only the map, the bars and the
	/// tutorial arrow are visible at start.
	/// </summary>
	public static void Build() {
		GameObject levelCamera = new GameObject("LEVELCamera");
		levelCamera.tag = "MainCamera";
		// The camera and the scene controller object share this position. The 50 degree pitch
		// looks down and along +z, the direction in which the mission points advance.
		levelCamera.transform.position = new Vector3(0, 21.7f, -10);
		levelCamera.transform.rotation = Quaternion.Euler(50, 0, 0);
		levelCamera.AddComponent<Camera>();
		// The touch and swipe scripts sit on the camera object and are filled with waypoints,
		// points and models further down.
		TouchCameraControl touch = levelCamera.AddComponent<TouchCameraControl>();
		LevelSelectSwipe swipe = levelCamera.AddComponent<LevelSelectSwipe>();

		GameObject sceneControllerObject = new GameObject("MainMenuSeneController");
		sceneControllerObject.tag = "MainMenuSceneController";
		sceneControllerObject.transform.position = new Vector3(0, 21.7f, -10);
		MainMenuSceneController sceneController = sceneControllerObject.AddComponent<MainMenuSceneController>();

		MenuSoundManager sounds = BuildSounds();

		// A null shared configuration makes BuildModel create new materials and texture arrays for
		// the player.
		GameObject playerModel = BuildModel("PlayerModel", "Player", null);
		MainMenuPlayerController player = playerModel.AddComponent<MainMenuPlayerController>();
		player.mainCamera = sceneControllerObject;
		// Passing the player's ClothConfiguration makes the shop model hold the same Material
		// objects and the same texture arrays, since these are reference types. A change to one of
		// them shows on both models.
		GameObject shopModel = BuildModel("ShopModel", "Shop", playerModel.GetComponent<ClothConfiguration>());
		// Placed at x = 200, well apart from the map, whose points and bends stay within x of
		// about -4 to 6.
		shopModel.transform.position = new Vector3(200, 0, 0);
		ShopModelController shopModelController = shopModel.AddComponent<ShopModelController>();

		// A single empty marker object, handed to both the scene controller and the swipe script
		// below.
		GameObject marker = new GameObject("MissionMarker");

		// The points register themselves by itemNumber in Awake; the waypoints hold one point at
		// every mission's z (MainMenuPlayerController matches them by z) and a bend after every
		// ninth mission from the fifth on.
		sceneController.missionPossitions = new Transform[Missions];
		// This is a second 100-slot array, separate from the scene controller's, and is filled the
		// same way.
		swipe.missionPossitions = new Transform[Missions];
		Transform points = new GameObject("MissionPoints").transform;
		Transform path = new GameObject("Waypoints").transform;
		player.waypoints = new Transform[Waypoints];
		touch.waypoints = new GameObject[Waypoints];
		// Running index into both waypoint arrays. AddWaypoint returns the next free slot, so
		// mission points and bends interleave in path order.
		int w = 0;
		for (int i = 0; i < Missions; i++) {
			Vector3 position = MissionPosition(i);
			GameObject point = Child(points, "MissionPoint" + i);
			point.transform.position = position;
			// A 3 by 1 by 3 collider per point. Points are 11.27 apart in z, so neighbouring
			// colliders never overlap.
			point.AddComponent<BoxCollider>().size = new Vector3(3, 1, 3);
			// Mission numbers are zero-based, 0 to 99, matching the array slots the points fill.
			point.AddComponent<MissionClick>().itemNumber = i;
			w = AddWaypoint(player, touch, path, w, position);
			// The test i % 9 == 4 picks missions 4, 13, 22 … 94. The i < Missions - 1 check keeps
			// i + 1 a real mission if Missions is made smaller, for example excluding i = 4 when
			// Missions is 5.
			if (i % 9 == 4 && i < Missions - 1) {
				Vector3 next = MissionPosition(i + 1);
				// The bend sits at the midpoint of the two missions, pushed 2 to the right.
				// Between mission 4 at (3.64, 0, 45.08) and mission 5 at (2.39, 0, 56.35) it lands
				// near (5.02, 0, 50.72). Mission 4 takes waypoint 4, the bend takes 5 and mission
				// 5 takes 6.
				w = AddWaypoint(player, touch, path, w, new Vector3((position.x + next.x) / 2 + 2, 0, (position.z + next.z) / 2));
			}
		}

		GameObject billboard = new GameObject("Billboard");
		// At z = 40 the billboard stands between mission 3 (z 33.81) and mission 4 (z 45.08), off
		// to the side of the winding path.
		billboard.transform.position = new Vector3(9, 0, 40);
		billboard.AddComponent<BoxCollider>().size = new Vector3(4, 3, 0.5f);
		billboard.AddComponent<BillboardController>();

		sceneController.missionMarker = marker;
		sceneController.playerModel = playerModel;
		sceneController.mainCamera = levelCamera;
		sceneController.menuSoundManager = sounds;
		touch.mainMenuSceneController = sceneController;
		touch.playerModel = playerModel;
		swipe.missionMarker = marker;
		swipe.playerModel = playerModel;
		swipe.mainMenuSceneController = sceneController;

		GameObject ui = new GameObject("UIHolder");
		ui.AddComponent<Canvas>();
		MainMenuController menu = ui.AddComponent<MainMenuController>();
		MainMenuTutorialController tutorial = ui.AddComponent<MainMenuTutorialController>();
		menu.mainMenuSceneController = sceneController;
		menu.characterHolder = playerModel;
		menu.renderModelHolder = shopModel;
		menu.menuSoundManager = sounds;
		menu.touchControll = touch;
		// FindObjectOfType returns null when no AndroidInApp object is loaded, and the earn
		// button's price request reads this field.
		menu.androidInAppManager = Object.FindObjectOfType<AndroidInApp>();
		shopModelController.equipPanelScrpit = menu;

		Transform top = Child(ui.transform, "TopBar").transform;
		menu.coinsText = Label(top, "CoinsText", "");
		menu.kissesText = Label(top, "KissesText", "");
		menu.pointsText = Label(top, "PointsText", "");
		// The tutorial gets the same Text objects as the menu, not copies, so both update the same
		// three labels.
		tutorial.coinsText = menu.coinsText;
		tutorial.kissesText = menu.kissesText;
		tutorial.pointsText = menu.pointsText;
		tutorial.coinsImage = Picture(top, "CoinsImage");
		tutorial.kissesImage = Picture(top, "KissesImage");
		tutorial.pointsImage = Picture(top, "PointsImage");

		Transform bottom = Child(ui.transform, "BottomBar").transform;
		// Each bottom button opens its menu panel through AddButton. The tutorial keeps the Button
		// itself.
		tutorial.settingsButton = AddButton(bottom, "SettingsButton", menu.OpenSettings);
		tutorial.leaerboardButton = AddButton(bottom, "LeaderboardButton", menu.OpenLeaderboard);
		tutorial.equipButton = AddButton(bottom, "EquipButton", menu.OpenShop);
		// The earn coins button also asks the store for its prices, which it sends to AndroidInApp.
		tutorial.earnButton = AddButton(bottom, "EarnButton", menu.OpenEarnCoins);
		// The lambda reads menu.androidInAppManager on each click, not at build time, and it is
		// added after OpenEarnCoins.
		tutorial.earnButton.onClick.AddListener(() => menu.androidInAppManager.GetPrices());

		BuildTutorial(ui, tutorial, sceneController);

		// This button and the mission panel's own close button both call CloseMissionPanel. It
		// starts hidden.
		menu.missionPanelHiddenButton = AddButton(ui.transform, "MissionPanelHiddenButton", menu.CloseMissionPanel).gameObject;
		menu.missionPanelHiddenButton.SetActive(false);
		// Each builder below returns its root object already deactivated, and menu keeps it to
		// show and hide.
		menu.missionPanel = BuildMissionPanel(ui.transform, menu, sceneController);
		menu.shopPanel = BuildShop(ui.transform, menu, sounds, shopModel, playerModel, shopModelController);
		menu.settingsPanel = BuildSettings(ui.transform, menu, sounds);
		menu.leaderboardPanel = BuildLeaderboard(ui.transform, menu);
		menu.leaderboardDialog = BuildLoginDialog(ui.transform, menu, sceneController);
		menu.earnCoinsPanel = BuildEarnCoins(ui.transform, menu);

		// Only this label gets default text, and it starts hidden.
		menu.errorMessage = Label(ui.transform, "ErrorMessage", "Something went wrong, try again later.").gameObject;
		menu.errorMessage.SetActive(false);
		menu.blockImage = Picture(ui.transform, "BlockImage").gameObject;
		menu.blockImage.SetActive(false);
	}

	/// <summary>Mission i's point on the map: z rises by MissionSpacing, x winds.</summary>
	static Vector3 MissionPosition(int i) {
		// x follows a sine of amplitude 4 while z rises linearly. Mission 0 is at (0, 0, 0),
		// mission 1 at about (1.92, 0, 11.27) and mission 99 at z = 1115.73.
		return new Vector3(Mathf.Sin(i * 0.5f) * 4f, 0, i * MissionSpacing);
	}

	/// <summary>
	/// Writes one waypoint into both arrays at slot w and returns w + 1. Callers must pass the
	/// returned value back in, or the next waypoint overwrites this one.
	/// </summary>
	static int AddWaypoint(MainMenuPlayerController player, TouchCameraControl touch, Transform path, int w, Vector3 position) {
		GameObject waypoint = Child(path, "Waypoint" + w);
		waypoint.transform.position = position;
		player.waypoints[w] = waypoint.transform;
		touch.waypoints[w] = waypoint;
		return w + 1;
	}

	/// <summary>
	/// Each sound is an AudioSource on its own child of the MenuSoundManager object.
	/// </summary>
	static MenuSoundManager BuildSounds() {
		GameObject holder = new GameObject("MenuSoundManager");
		MenuSoundManager sounds = holder.AddComponent<MenuSoundManager>();
		sounds.mainMenuTheme = Sound(holder, "MainMenuTheme");
		// Only the theme is set to loop. The other sources keep AudioSource's default of playing
		// once.
		sounds.mainMenuTheme.loop = true;
		sounds.mainMenuButtonClick = Sound(holder, "ButtonClickSound");
		sounds.buyUpgrade = Sound(holder, "BuyUpgradeSound");
		sounds.showPopup = Sound(holder, "ShowPopupSound");
		sounds.buySound = Sound(holder, "BuySound");
		sounds.equipSound = Sound(holder, "EquipSound");
		return sounds;
	}

	static AudioSource Sound(GameObject parent, string name) {
		return Child(parent.transform, name).AddComponent<AudioSource>();
	}

	/// <summary>
	/// A model with ClothConfiguration and its clothes (named prefix + part); the cloth materials and
	/// textures are assets, made for the first model and shared with the next.
	/// </summary>
	static GameObject BuildModel(string name, string prefix, ClothConfiguration shared) {
		GameObject model = new GameObject(name);
		Animator animator = model.AddComponent<Animator>();
		animator.AddClip("Running", 0.7f);
		animator.AddClip("Idle", 2f);
		ClothConfiguration clothes = model.AddComponent<ClothConfiguration>();
		Transform t = model.transform;
		clothes.glasses = Child(t, prefix + "Glasses");
		clothes.shoes = Child(t, prefix + "Shoes");
		// Nine hat objects, Hat0 to Hat8, matching the nine hat textures made below.
		clothes.hats = new GameObject[9];
		for (int i = 0; i < clothes.hats.Length; i++)
			clothes.hats[i] = Child(t, prefix + "Hat" + i);
		clothes.shirt = Child(t, prefix + "Shirt");
		clothes.pants = Child(t, prefix + "Pants");
		clothes.hair = Child(t, prefix + "Hair");
		clothes.slippers = Child(t, prefix + "Slippers");
		clothes.rollerSkate = Child(t, prefix + "RollerSkate");
		clothes.rollerWheels = Child(t, prefix + "RollerWheels");
		clothes.wheels = Child(t, prefix + "Wheels");
		clothes.whiteSneakers = Child(t, prefix + "WhiteSneakers");
		clothes.tie = Child(t, prefix + "Tie");
		// When shared is given, the four materials and three texture arrays come from it. When it
		// is null, each is created new under a fixed name.
		clothes.shoesMaterial = shared != null ? shared.shoesMaterial : new Material { name = "ShoesMaterial" };
		clothes.hatsMaterial = shared != null ? shared.hatsMaterial : new Material { name = "HatsMaterial" };
		clothes.shirtMaterial = shared != null ? shared.shirtMaterial : new Material { name = "ShirtMaterial" };
		clothes.glassesMaterial = shared != null ? shared.glassesMaterial : new Material { name = "GlassesMaterial" };
		clothes.shoesTextures = shared != null ? shared.shoesTextures : Textures("ShoesTexture", 6);
		clothes.hatsTextures = shared != null ? shared.hatsTextures : Textures("HatTexture", 9);
		clothes.shirtsTextures = shared != null ? shared.shirtsTextures : Textures("ShirtTexture", 6);
		return model;
	}

	/// <summary>
	/// Makes count named textures, name + index. For example ("HatTexture", 9) gives HatTexture0 to
	/// HatTexture8.
	/// </summary>
	static Texture[] Textures(string name, int count) {
		Texture[] textures = new Texture[count];
		for (int i = 0; i < count; i++)
			textures[i] = new Texture { name = name + i };
		return textures;
	}

	/// <summary>
	/// The tutorial's dark background, hidden buttons and legend popups. Its clips on UIHolder show
	/// the popups in turn: each step's Close clip hides the popup shown and shows the next.
	/// </summary>
	static void BuildTutorial(GameObject ui, MainMenuTutorialController tutorial, MainMenuSceneController sceneController) {
		// The hidden button, the hidden panel button and all eight popups call HiddenButtonClick,
		// so any click on them goes to the tutorial.
		tutorial.mainMenuSceneController = sceneController;
		tutorial.tutorialBackground = Picture(ui.transform, "TutorialBackground").gameObject;
		// The background and the two hidden buttons start inactive. The arrow pointer is left
		// active.
		tutorial.tutorialBackground.SetActive(false);
		tutorial.arrowPointer = Picture(ui.transform, "ArrowPointer").gameObject;
		tutorial.hiddenButton = AddButton(ui.transform, "HiddenButton", tutorial.HiddenButtonClick);
		tutorial.hiddenPanelButton = AddButton(ui.transform, "HiddenPanelButton", tutorial.HiddenButtonClick);
		tutorial.hiddenButton.gameObject.SetActive(false);
		tutorial.hiddenPanelButton.gameObject.SetActive(false);
		tutorial.coinsPopup = AddButton(ui.transform, "CoinsPopup", tutorial.HiddenButtonClick);
		tutorial.kissesPopup = AddButton(ui.transform, "KissesPopup", tutorial.HiddenButtonClick);
		tutorial.pointsPopup = AddButton(ui.transform, "PointsPopup", tutorial.HiddenButtonClick);
		tutorial.settingPopup = AddButton(ui.transform, "SettingsPopup", tutorial.HiddenButtonClick);
		tutorial.equipPopup = AddButton(ui.transform, "EquipPopup", tutorial.HiddenButtonClick);
		tutorial.leaderboardPopup = AddButton(ui.transform, "LeaderboardPopup", tutorial.HiddenButtonClick);
		tutorial.earnPopup = AddButton(ui.transform, "EarnPopup", tutorial.HiddenButtonClick);
		tutorial.messagePopup = AddButton(ui.transform, "MessagePopup", tutorial.HiddenButtonClick);
		// The popup order must match closeClips, because close clip i hides popups[i] and shows
		// popups[i + 1].
		Button[] popups = { tutorial.coinsPopup, tutorial.kissesPopup, tutorial.pointsPopup, tutorial.settingPopup,
			tutorial.equipPopup, tutorial.leaderboardPopup, tutorial.earnPopup, tutorial.messagePopup };
		// Every popup starts inactive, so only the animation clips make them visible.
		foreach (Button popup in popups)
			popup.gameObject.SetActive(false);

		// This Animator is on UIHolder itself, so the curve paths below, which are just popup
		// names, resolve to the popups placed directly under UIHolder.
		Animator animator = ui.AddComponent<Animator>();
		string[] closeClips = { "CoinsTutorialClose", "MenuKissesTutorialClose", "MenuTutorialPointsClose", "MenuSettingsTutorialClose",
			"MenuTutorialEquipClose", "MenuLeaderboardTutorialClose", "MenuEarnTutorialClose", "MenuClickMIssionTutorialClose" };
		// The open clip only shows the coins popup, the first step.
		Show(animator.AddClip("MenuCoinsMessageOpen", 0.5f), popups[0], true);
		for (int i = 0; i < closeClips.Length; i++) {
			AnimationClip clip = animator.AddClip(closeClips[i], 0.5f);
			Show(clip, popups[i], false);
			// The last step, i = 7, has no next popup: its close clip only hides the message
			// popup.
			if (i + 1 < popups.Length)
				Show(clip, popups[i + 1], true);
		}
	}

	static void Show(AnimationClip clip, Button popup, bool shown) {
		// A constant curve with one key at time 0 sets m_IsActive to 1 or 0 for the object found
		// by the popup's name. Renaming or re-parenting a popup unbinds its curve.
		clip.SetCurve(popup.name, typeof(GameObject), "m_IsActive", new AnimationCurve(new Keyframe(0, shown ? 1 : 0)));
	}

	static GameObject BuildMissionPanel(Transform ui, MainMenuController menu, MainMenuSceneController sceneController) {
		GameObject panel = Child(ui, "MissionPanel");
		MissionPanelCOntroller mission = panel.AddComponent<MissionPanelCOntroller>();
		Animator animator = panel.AddComponent<Animator>();
		animator.AddClip("OpenMissionPanel", 0.3f);
		animator.AddClip("CloseMissionPanel", 0.3f);
		// Resources.Load returns null if no "missions" text asset is in a Resources folder.
		mission.asset = Resources.Load<TextAsset>("missions");
		mission.levelManager = sceneController;
		mission.headline = Label(panel.transform, "Headline", "");
		mission.headlineShadow = Label(panel.transform, "HeadlineShadow", "");
		mission.bestHolder = Child(panel.transform, "BestHolder");
		mission.bestText = Label(mission.bestHolder.transform, "BestText", "");
		mission.bestShadow = Label(mission.bestHolder.transform, "BestShadow", "");
		// Eleven goal names. missionIcons is filled in the same order, and itemNames is this very
		// array, so an index picks a matching name and icon.
		string[] goals = { "Points", "Distance", "Coins", "Magnets", "DoubleCoins", "Shields", "Springs", "Jumps", "Slides", "GreenSewers", "SpeedUpLines" };
		mission.missionIcons = new Sprite[goals.Length];
		mission.itemNames = goals;
		for (int i = 0; i < goals.Length; i++)
			mission.missionIcons[i] = new Sprite(goals[i] + "Icon");
		// Three slots, each pairing an icon with a text at the same index.
		mission.textHolder = new Text[3];
		mission.iconHolder = new Image[3];
		for (int i = 0; i < 3; i++) {
			mission.iconHolder[i] = Picture(panel.transform, "MissionIcon" + i);
			mission.textHolder[i] = Label(panel.transform, "MissionText" + i, "");
		}
		// The play button calls the panel controller, not the menu.
		AddButton(panel.transform, "PlayButton", mission.MissionClick);
		AddButton(panel.transform, "CloseMissionButton", menu.CloseMissionPanel);
		panel.SetActive(false);
		return panel;
	}

	/// <summary>The shop: 22 items (shoes 0-5, hats 6-15, shirts 16-21) on one tab, four upgrades and the kiss on the other.</summary>
	static GameObject BuildShop(Transform ui, MainMenuController menu, MenuSoundManager sounds, GameObject shopModel, GameObject playerModel, ShopModelController shopModelController) {
		GameObject panel = Child(ui, "ShopPanel");
		EquipPanelController shop = panel.AddComponent<EquipPanelController>();
		shop.asset = Resources.Load<TextAsset>("prices");
		shop.prices = new int[43];
		shop.menuSoundManager = sounds;
		shop.shopModel = shopModel;
		shop.sceneModel = playerModel;
		shop.coinsText = menu.coinsText;
		shop.kissesText = menu.kissesText;
		shop.spriteLocked = new Sprite("ItemLocked");
		shop.spriteUnlocked = new Sprite("ItemUnlocked");
		shop.spriteEquiped = new Sprite("ItemEquipped");
		shop.spriteNeutral = new Sprite("ItemNeutral");
		// The chained assignment gives shop and menu the same Sprite instance.
		shop.upgrdeBarYellow = menu.upgrdeBarYellow = new Sprite("UpgradeBarYellow");
		shop.upgradeBarGreen = menu.upgradeBarGreen = new Sprite("UpgradeBarGreen");
		shop.tabPanel = Picture(panel.transform, "TabPanel").gameObject;
		// Tab 0 is customize and tab 1 is upgrades. The lambdas capture the local shop.
		shop.buttonCustomize = AddButton(panel.transform, "ButtonCustomize", () => shop.SwitchTab(0));
		shop.buttonUpgrades = AddButton(panel.transform, "ButtonUpgrades", () => shop.SwitchTab(1));
		AddButton(panel.transform, "CloseShopButton", menu.CloseShop);

		shop.panelItems = Child(panel.transform, "PanelItems");
		shop.equipPanelCoins = Label(shop.panelItems.transform, "EquipPanelCoins", "");
		GameObject scroll = Child(shop.panelItems.transform, "ItemsScroll");
		ScrollRect scrollRect = scroll.AddComponent<ScrollRect>();
		shopModelController.scrollRect = scrollRect;
		GameObject grid = Child(scroll.transform, "ItemsGrid");
		// The cast needs the object made by Child to carry a RectTransform. With a plain Transform
		// it throws InvalidCastException.
		scrollRect.content = (RectTransform)grid.transform;
		ScrollViewCorrection correction = scroll.AddComponent<ScrollViewCorrection>();
		correction.target = (RectTransform)Child(scroll.transform, "ItemsFrame").transform;
		// The correction script gets the scroll position on every change of the ScrollRect.
		scrollRect.onValueChanged.AddListener(correction.ValueChanged);
		// Five parallel arrays of 22, indexed the same as the items.
		shop.items = new Button[22];
		shop.itemStatusImages = new Image[22];
		shop.itemCoins = new Image[22];
		shop.itemPrices = new Text[22];
		shop.itemsStatus = new int[22];
		for (int i = 0; i < 22; i++) {
			// A per-iteration copy, because a C# for loop shares one i across iterations.
			// Capturing i itself would make every item call ItemButtonClick(22) once the loop has
			// finished.
			int index = i;
			shop.items[i] = AddButton(grid.transform, "Item" + i, () => shop.ItemButtonClick(index));
			shop.itemStatusImages[i] = Picture(shop.items[i].transform, "ItemStatus" + i);
			shop.itemCoins[i] = Picture(shop.items[i].transform, "ItemCoin" + i);
			shop.itemPrices[i] = Label(shop.items[i].transform, "ItemPrice" + i, "");
		}

		shop.panelUpgrades = Child(panel.transform, "PanelUpgrades");
		Transform upgrades = shop.panelUpgrades.transform;
		shop.upgradePanelCoins = Label(upgrades, "UpgradePanelCoins", "");
		shop.upgradePanelKisses = Label(upgrades, "UpgradePanelKisses", "");
		// Chained assignments make shop and menu hold the very same four arrays, so entries
		// written through one are seen by the other. upgradeValues belongs to menu alone.
		shop.upgradeBars = menu.upgradeBars = new GameObject[4];
		shop.upgradeCoins = menu.upgradeCoins = new GameObject[4];
		shop.upgradesPrices = menu.upgradesPrices = new Text[4];
		shop.upgradeButtons = menu.upgradeButtons = new GameObject[4];
		menu.upgradeValues = new int[4];
		for (int i = 0; i < 4; i++) {
			int index = i;
			shop.upgradeBars[i] = Picture(upgrades, "UpgradeBar" + i).gameObject;
			// Each upgrade bar starts empty, with a fill of 0.
			shop.upgradeBars[i].GetComponent<Image>().fillAmount = 0;
			shop.upgradeCoins[i] = Picture(upgrades, "UpgradeCoin" + i).gameObject;
			shop.upgradesPrices[i] = Label(upgrades, "UpgradePrice" + i, "");
			// index is copied for the same closure reason as the items, so the buttons call
			// BuyUpgrade(0) to BuyUpgrade(3).
			shop.upgradeButtons[i] = AddButton(upgrades, "UpgradeButton" + i, () => shop.BuyUpgrade(index)).gameObject;
		}
		shop.kissBuyPriceText = Label(upgrades, "KissPrice", "");
		AddButton(upgrades, "BuyKissButton", shop.BuyKiss);
		shop.kissPlusOne = Label(upgrades, "KissPlusOne", "+1").gameObject;
		shop.kissPlusOne.AddComponent<Animator>().AddClip("AnimateText", 1f);
		// Only the upgrades tab is hidden, so the items tab is the one visible when the shop
		// opens.
		shop.panelUpgrades.SetActive(false);
		panel.SetActive(false);
		return panel;
	}

	static GameObject BuildSettings(Transform ui, MainMenuController menu, MenuSoundManager sounds) {
		GameObject panel = Child(ui, "SettingsPanel");
		SettingsPanelController settings = panel.AddComponent<SettingsPanelController>();
		settings.menuSoundManager = sounds;
		settings.soundOn = new Sprite("SoundOn");
		settings.soundOff = new Sprite("SoundOff");
		settings.musicOn = new Sprite("MusicOn");
		settings.musicOff = new Sprite("MusicOff");
		// The sound button runs two listeners, SoundToggle and then SoundClick, and the music
		// button does the same with its pair.
		settings.buttonSound = AddButton(panel.transform, "SoundButton", sounds.SoundToggle);
		settings.buttonSound.onClick.AddListener(settings.SoundClick);
		settings.buttonMusic = AddButton(panel.transform, "MusicButton", sounds.MusicToggle);
		settings.buttonMusic.onClick.AddListener(settings.MusicClick);
		Button login = AddButton(panel.transform, "LoginButton", menu.LoginToFacebook);
		settings.loginButtonText = Label(login.transform, "LoginButtonText", "Log in");
		AddButton(panel.transform, "ResetProgressButton", menu.ResetProgress);
		AddButton(panel.transform, "CloseSettingsButton", menu.CloseSettings);
		panel.SetActive(false);
		return panel;
	}

	static GameObject BuildLeaderboard(Transform ui, MainMenuController menu) {
		GameObject panel = Child(ui, "LeaderboardPanel");
		LeaderboardMenu leaderboard = panel.AddComponent<LeaderboardMenu>();
		leaderboard.mainMenu = menu;
		// maxPositions must be set before the arrays below, which are sized by it to 20 slots.
		leaderboard.maxPositions = 20;
		leaderboard.dayly = new Sprite("Daily");
		leaderboard.daylySelected = new Sprite("DailySelected");
		leaderboard.weekly = new Sprite("Weekly");
		leaderboard.weeklySelected = new Sprite("WeeklySelected");
		leaderboard.monthly = new Sprite("Monthly");
		leaderboard.monthlySelected = new Sprite("MonthlySelected");
		leaderboard.alltime = new Sprite("Alltime");
		leaderboard.alltimeSelected = new Sprite("AlltimeSelected");
		leaderboard.friends = new Sprite("Friends");
		leaderboard.friendsSelected = new Sprite("FriendsSelected");
		// Category indices run 0 to 4: daily, weekly, monthly, all time, friends.
		leaderboard.dailyButton = AddButton(panel.transform, "DailyButton", () => leaderboard.CategoryClick(0));
		leaderboard.weeklyButton = AddButton(panel.transform, "WeeklyButton", () => leaderboard.CategoryClick(1));
		leaderboard.monthlyButton = AddButton(panel.transform, "MonthlyButton", () => leaderboard.CategoryClick(2));
		leaderboard.alltimeButton = AddButton(panel.transform, "AlltimeButton", () => leaderboard.CategoryClick(3));
		leaderboard.friendsButton = AddButton(panel.transform, "FriendsButton", () => leaderboard.CategoryClick(4));
		AddButton(panel.transform, "CloseLeaderboardButton", menu.CloseLeaderboard);
		leaderboard.loadingBar = Picture(panel.transform, "LeaderboardLoadingBar").gameObject;
		leaderboard.loadingBar.SetActive(false);
		leaderboard.scoreHolder = Child(panel.transform, "ScoreHolder");
		leaderboard.positionHolders = new GameObject[leaderboard.maxPositions];
		leaderboard.positionsText = new Text[leaderboard.maxPositions];
		for (int i = 0; i < leaderboard.maxPositions; i++) {
			leaderboard.positionHolders[i] = Child(leaderboard.scoreHolder.transform, "Position" + i);
			// Each position text starts as a single space, not an empty string.
			leaderboard.positionsText[i] = Label(leaderboard.positionHolders[i].transform, "PositionText" + i, " ");
		}
		leaderboard.userRank = Label(panel.transform, "UserRank", "");
		leaderboard.userName = Label(panel.transform, "UserName", "");
		leaderboard.userScore = Label(panel.transform, "UserScore", "");
		panel.SetActive(false);
		return panel;
	}

	static GameObject BuildLoginDialog(Transform ui, MainMenuController menu, MainMenuSceneController sceneController) {
		GameObject dialog = Child(ui, "LoginDialog");
		LoginDialogController login = dialog.AddComponent<LoginDialogController>();
		login.mainMenu = menu;
		login.mainMenuSceneController = sceneController;
		// The dialog's two buttons call its own controller. Menu stores the dialog as
		// leaderboardDialog.
		AddButton(dialog.transform, "DialogLoginButton", login.Login);
		AddButton(dialog.transform, "DialogCancelButton", login.Cancel);
		dialog.SetActive(false);
		return dialog;
	}

	static GameObject BuildEarnCoins(Transform ui, MainMenuController menu) {
		GameObject panel = Child(ui, "EarnCoinsPanel");
		menu.watchVideoHolder = Child(panel.transform, "WatchVideoHolder");
		AddButton(menu.watchVideoHolder.transform, "WatchVideoButton", menu.WatchVideo);
		// BuyInApp indices: 0 to 2 are the three coin packs and 3 is remove ads.
		Button pack1 = AddButton(panel.transform, "CoinPack1Button", () => menu.BuyInApp(0));
		Button pack2 = AddButton(panel.transform, "CoinPack2Button", () => menu.BuyInApp(1));
		Button pack3 = AddButton(panel.transform, "CoinPack3Button", () => menu.BuyInApp(2));
		Button removeAds = AddButton(panel.transform, "RemoveAdsButton", () => menu.BuyInApp(3));
		menu.CoinPackPrice1 = Label(pack1.transform, "CoinPackPrice1", "");
		menu.CoinPackPrice2 = Label(pack2.transform, "CoinPackPrice2", "");
		menu.CoinPackPrice3 = Label(pack3.transform, "CoinPackPrice3", "");
		menu.RemoveAdsPrice = Label(removeAds.transform, "RemoveAdsPrice", "");
		// The remove-ads button's object is stored on menu apart from its price label.
		menu.buttonRemoveAds = removeAds.gameObject;
		AddButton(panel.transform, "InviteFriendsButton", menu.InviteFriends);
		AddButton(panel.transform, "CloseEarnCoinsButton", menu.CloseEarnCoins);
		panel.SetActive(false);
		return panel;
	}
}
