/*
 * Scene 2, "Level": the run. LevelManager with everything it holds: the player with his colliders,
 * power-up objects and clothes, the three chasers, the cameras, the sounds, the HUD with the
 * mission panels and power-up indicators, the pause, game-over and level-finished menus with their
 * buttons, and the prefabs the level makes copies of: a road piece per environment, an obstacle
 * sequence per difficulty band, the two tutorial sequences, the coin, the power-ups and a car.
 * Built in code as the editor's scene would hold it; art is left out, colliders keep the sizes the
 * art would have. Lay-out follows the scripts' arithmetic: the road's top at y = -6.7, road pieces
 * 200 long centred on their position, sequences 400 long from theirs, lanes 8.3 apart (where
 * PlayerControlls snaps the player), the player starting at z = 14.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

using static SceneParts;

/// <summary>
/// Every object is made through Make, so a child's coordinates are local to its parent. Prefab
/// builders assemble live objects and hand them to EngineHost.MakePrefab along with whatever
/// children they hold at that moment.
/// </summary>
public static class LevelScene {

	/// <summary>
	/// The one lateral spacing. Side lanes sit at -8.3 and +8.3, and both the player's
	/// lanesDistance and the main camera's x clamp use it, so changing it moves all of them
	/// together.
	/// </summary>
	const float Lane = 8.3f;

	/// <summary>
	/// Order matters here. BuildPlayer must run before the shield puff particle is made, since that
	/// object is parented to level.player. The menus, sounds and cameras only fill fields of the
	/// same LevelManager.
	/// </summary>
	public static void Build() {
		// The project's gravity: a jump of jumpStrength 24 peaks 9 high, as CoinGenerator's arc of
		// coins does.
		Physics.gravity = new Vector3(0f, -32f, 0f);

		GameObject managerObject = new GameObject("LevelManager");
		LevelManager level = managerObject.AddComponent<LevelManager>();
		managerObject.AddComponent<GlobalVariables>();
		level.multiplier = 3;
		level.roadPool = new GameObject("RoadPool");
		level.obstaclesPool = new GameObject("ObstaclesPool");

		BuildMenus(level);

		// Sounds
		SoundManager sounds = new GameObject("SoundManager").AddComponent<SoundManager>();
		// Each pair gives a public field name on SoundManager and the name of the child that
		// carries that sound's AudioSource.
		foreach (string[] s in new[] {
			new[] { "mc", "MagnetCollectedSound" }, new[] { "sc", "SpringCollectedSound" }, new[] { "shc", "ShieldCollectedSound" },
			new[] { "dcc", "DoubleCoinsCollectedSound" }, new[] { "rs", "RunningSound" }, new[] { "ds1", "DeathSound1" },
			new[] { "ds2", "DeathSound2" }, new[] { "ds3", "DeathSound3" }, new[] { "go", "GameOverSound" },
			new[] { "cc", "CoinCollectedSound" }, new[] { "sp", "ShowPopupSound" }, new[] { "hp", "HidePopupSound" },
			new[] { "lc", "LevelCompletedSound" }, new[] { "gs1", "GirlSound1" }, new[] { "gs2", "GirlSound2" },
			new[] { "gs3", "GirlSound3" }, new[] { "gs4", "GirlSound4" }, new[] { "gs5", "GirlSound5" },
			new[] { "gs6", "GirlSound6" }, new[] { "ms1", "ManSound1" }, new[] { "ms2", "ManSound2" },
			new[] { "ms3", "ManSound3" }, new[] { "csk", "ContinueShieldKissSound" }, new[] { "su", "SpeedUpSound" },
			new[] { "es", "ExplosionSound" }, new[] { "bc", "ButtonClickSound" }, new[] { "sps", "ShieldPopSound" },
			new[] { "mainT", "MainTheme" } }) {
			AudioSource source = Make(s[1], sounds.gameObject).AddComponent<AudioSource>();
			// Only the running sound and the main theme loop; every other sound plays once.
			source.loop = s[0] == "rs" || s[0] == "mainT";
			// The field is found by name through reflection. A name with no public field of that
			// spelling makes GetField return null, and SetValue then throws.
			typeof(SoundManager).GetField(s[0]).SetValue(sounds, source);
		}
		// This is set after the loop because mainT is assigned only inside it.
		sounds.mainT.volume = 0.4f;

		BuildPlayer(level);

		level.chaserGirl = Chaser("ChaserGirl");
		level.chaserMan = Chaser("ChaserMan");
		level.chaserGirl2 = Chaser("ChaserGirl2");

		// Cameras
		GameObject mainCamera = Make("Main Camera", null, 0f, 3.9f, 2f);
		mainCamera.tag = "MainCamera";
		mainCamera.AddComponent<Camera>();
		CameraTrackPlayer track = mainCamera.AddComponent<CameraTrackPlayer>();
		track.zOffset = 12f;
		track.upperY = 8f;
		// The x clamp spans the outer lanes, -8.3 to 8.3, and the y clamp spans 0 to 30.
		track.minXAndY = new Vector2(-Lane, 0f);
		track.maxXAndY = new Vector2(Lane, 30f);
		mainCamera.AddComponent<StartCamera>().smooth = 2f;
		// playAutomatically is off, so the clip waits until something plays it by name.
		mainCamera.AddComponent<Animation>().AddClip(new AnimationClip("HighSpeedCamera", 1f), "HighSpeedCamera");
		mainCamera.animation.playAutomatically = false;
		level.mainCamera = mainCamera;
		Camera controls = Make("ControlsCamera", null).AddComponent<Camera>();
		controls.orthographic = true;
		controls.orthographicSize = 5f;

		CurveDirectionChanging curve = new GameObject("CurvedWorldController").AddComponent<CurveDirectionChanging>();
		curve.directionChangeTime = 6f;
		curve.changeDirSmooth = 0.5f;

		// What follows the player: the trigger that moves road pieces and makes sequences ahead, 30
		// behind him under the road, and the one that takes back coins he passed, 10 behind him.
		Follower("GroundLoopCollider", -9.7f, new Vector3(0f, 0f, -30f), new Vector3(4f, 2f, 2f));
		// Its box centre is at y -6.7 + 6 = -0.7 and z 14 - 10 = 4. At 16 high it reaches from
		// -8.7 to 7.3, and at 30 wide it covers -15 to 15, all three lanes.
		Follower("CoinCollector", -6.7f, new Vector3(0f, 6f, -10f), new Vector3(30f, 16f, 2f));

		level.shieldPuffParticle = Make("ShieldPuffParticle", level.player).AddComponent<ParticleSystem>().gameObject;
		level.fireworks = Make("Fireworks", null, 0f, 0f, 40f).AddComponent<ParticleSystem>().gameObject;

		// Prefabs
		level.coinObject = Prefab(Coin());
		level.forestRoadArray = new[] { Prefab(Road("ForestRoad")) };
		level.suburbRoadArray = new[] { Prefab(Road("SuburbRoad")) };
		level.townRoadArray = new[] { Prefab(Road("TownRoad")) };
		level.townCenterRoadArray = new[] { Prefab(Road("TownCenterRoad")) };
		level.villageClifsRoadArray = new[] { Prefab(Road("VillageClifsRoad")) };
		level.villageEntranceRoadArray = new[] { Prefab(Road("VillageEntranceRoad")) };
		level.villageFarmRoadArray = new[] { Prefab(Road("VillageFarmRoad")) };
		level.desertRoadArray = new[] { Prefab(Road("DesertRoad")) };
		// The beach road is built separately so its Sea child, 30 to the right and 1 below, is
		// already part of it when Prefab is called.
		GameObject beach = Road("BeachRoad");
		Make("Sea", beach, 30f, -1f, 0f).AddComponent<MeshRenderer>().gameObject.AddComponent<MaterialOffset>();
		level.beachRoadArray = new[] { Prefab(beach) };

		// The power-up spot as the sequences hold it, with the four power-ups it chooses from.
		PowerUpCollectableScript spot = Prefab(Make("PowerUpSpot", null)).AddComponent<PowerUpCollectableScript>();
		// The third argument names the sprite field on each collectable script. PowerUp sets that
		// field through reflection, and the name differs per script.
		spot.magnetPowerUp = Prefab(PowerUp("Magnet", typeof(MagnetCollectableScript), "magnetIndicatorSprite"));
		spot.shieldPowerup = Prefab(PowerUp("Shield", typeof(ShieldCollectableScript), "shieldIndicatorSprite"));
		spot.springsPowerUp = Prefab(PowerUp("Springs", typeof(SpringsCollectableScript), "springsIndicatorSprite"));
		spot.doubleCoinsPowerUp = Prefab(PowerUp("DoubleCoins", typeof(DoubleCoinsCollectableScript), "doubleIndicatorSprite"));
		// One car prefab, later put into all nine car fields of the car spawner.
		GameObject car = Prefab(Car());

		level.sequencesArray_1 = new[] { Prefab(Sequence1(spot)) };
		level.sequencesArray_2 = new[] { Prefab(Sequence2(spot)) };
		level.sequencesArray_3 = new[] { Prefab(Sequence3(car)) };
		level.sequencesArray_4 = new[] { Prefab(Sequence4(spot)) };
		level.tutorial1 = Prefab(Tutorial1());
		level.tutorial2 = Prefab(Tutorial2());
	}

	/// <summary>The player: body, colliders, ground check, power-up objects, sounds and clothes.</summary>
	static void BuildPlayer(LevelManager level) {
		// The player's origin sits on the road top, y -6.7, at z 14. The followers start at the
		// same z, and the chasers start 12 behind it.
		GameObject player = Make("Player", null, 0f, -6.7f, 14f);
		player.tag = "Player";
		// Rotation is frozen so collisions cannot tip the runner over; he still moves and falls
		// under physics and the gravity set in Build.
		player.AddComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeRotation;
		// The body's own collider carries the material that a car's hit stiffens; the runner
		// touches the world through the two child colliders.
		BoxCollider body = Box(player, 1f, 1.6f, 2f, 1.2f, false);
		body.material = new PhysicMaterial { name = "Runner" };
		// Disabled, so this box takes part in no collision until something turns it on.
		body.enabled = false;
		player.AddComponent<Animator>();
		PlayerControlls controls = player.AddComponent<PlayerControlls>();
		// The lane step PlayerControlls uses, the same 8.3 as the side lanes' x.
		controls.lanesDistance = Lane;
		controls.smooth = 10f;
		controls.overLapRadius = 0.25f;
		controls.moveSpeed = 25f;
		controls.updateSpeedTime = 10;
		controls.speedUpdateSpeed = 1.1f;
		controls.maxSpeed = 1.5f;
		controls.speedUpTime = 2f;
		controls.invertedControlsTime = 5f;
		controls.playerCollider = Make("PlayerCollider", player);
		controls.playerCollider.tag = "Player";
		// Standing box: centre 1 and height 2, so it covers 0 to 2 above the feet.
		Box(controls.playerCollider, 1f, 1.6f, 2f, 1.2f, false);
		controls.slidingCollider = Make("SlidingCollider", player);
		controls.slidingCollider.tag = "Player";
		// Sliding box: centre 0.5 and height 1, covering 0 to 1. It fits under a HighBar, whose
		// box starts at 1.5, while the standing box, which reaches 2, does not.
		Box(controls.slidingCollider, 0.5f, 1.6f, 1f, 1.2f, false);
		// A point 0.3 under the player's origin; the chasers' equivalent is 0.1 under theirs.
		controls.groundCheckObject = Make("GroundCheck", player, 0f, -0.3f, 0f);
		controls.magnetCollider = Make("MagnetCollider", player);
		// A trigger sphere of radius 12, centred 1 above the feet. At 8.3 per lane, it reaches
		// both side lanes from the middle one.
		SphereCollider magnetSphere = controls.magnetCollider.AddComponent<SphereCollider>();
		magnetSphere.center = new Vector3(0f, 1f, 0f);
		magnetSphere.radius = 12f;
		magnetSphere.isTrigger = true;
		controls.magnetCollider.AddComponent<MagnetPlayerScript>();
		// The magnet collider, the magnet and the shield start inactive and stay so until
		// something activates them.
		controls.magnetCollider.SetActive(false);
		controls.magnetObject = Make("Magnet", player, 0f, 2.5f, 0f);
		controls.magnetObject.SetActive(false);
		controls.shieldObject = Make("Shield", player, 0f, 1f, 0f);
		controls.shieldObject.AddComponent<Animation>().AddClip(new AnimationClip("ShieldAppear", 0.5f), "ShieldAppear");
		controls.shieldObject.SetActive(false);
		controls.speedUpParticle = Make("SpeedUpParticle", player);
		controls.shadowObject = Make("Shadow", player, 0f, 0.111f, -0.17f);
		controls.puffObject = Make("Puff", player);
		controls.puffObject.AddComponent<ParticleSystem>();
		controls.jumpSound = Make("JumpSound", player).AddComponent<AudioSource>();
		controls.highJumpSound = Make("HighJumpSound", player).AddComponent<AudioSource>();
		controls.slideSound = Make("SlideSound", player).AddComponent<AudioSource>();
		controls.changeLaneSound = Make("ChangeLaneSound", player).AddComponent<AudioSource>();
		RotationScript rotation = player.AddComponent<RotationScript>();
		rotation.speed = 90f;
		rotation.enabled = false;

		// The runner's model, wearing what the save says.
		GameObject model = Make("RonModel", player);
		// Added to the player rather than the model, yet every garment it holds is a child of the
		// model.
		ClothConfiguration clothes = player.AddComponent<ClothConfiguration>();
		clothes.glasses = Make("Glasses", model);
		clothes.shoes = Make("Shoes", model);
		// Hats and their textures are parallel arrays of 9, so index i pairs Hat i with HatTexture
		// i. Shoes and shirts have 6 textures each, indices 0 to 5.
		clothes.hats = new GameObject[9];
		clothes.hatsTextures = new Texture[9];
		for (int i = 0; i < 9; i++) {
			clothes.hats[i] = Make("Hat" + i, model);
			clothes.hatsTextures[i] = new Texture { name = "HatTexture" + i };
		}
		clothes.shoesTextures = new Texture[6];
		clothes.shirtsTextures = new Texture[6];
		for (int i = 0; i < 6; i++) {
			clothes.shoesTextures[i] = new Texture { name = "ShoesTexture" + i };
			clothes.shirtsTextures[i] = new Texture { name = "ShirtTexture" + i };
		}
		clothes.shirt = Make("Shirt", model);
		clothes.pants = Make("Pants", model);
		clothes.hair = Make("Hair", model);
		clothes.slippers = Make("Slippers", model);
		clothes.rollerSkate = Make("RollerSkate", model);
		clothes.rollerWheels = Make("RollerWheels", model);
		clothes.wheels = Make("Wheels", model);
		clothes.whiteSneakers = Make("WhiteSneakers", model);
		clothes.tie = Make("Tie", model);
		clothes.hatsMaterial = new Material { name = "Hats" };
		clothes.shirtMaterial = new Material { name = "Shirt" };
		clothes.shoesMaterial = new Material { name = "Shoes" };
		clothes.glassesMaterial = new Material { name = "Glasses" };
		level.ronModel = model;
		level.player = player;
	}

	static GameObject Chaser(string name) {
		// Made at (0, -6.7, 2): on the road top and 12 behind the player's z 14, which matches
		// zOffset and newzOffset of 12.
		GameObject chaser = Make(name, null, 0f, -6.7f, 2f);
		chaser.tag = "Chaser";
		chaser.AddComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeRotation;
		// The same size as the player's standing box, but a trigger.
		Box(chaser, 1f, 1.6f, 2f, 1.2f, true);
		chaser.AddComponent<Animator>();
		ChaserControls controls = chaser.AddComponent<ChaserControls>();
		controls.zOffset = 12f;
		controls.newzOffset = 12f;
		controls.smooth = 10f;
		controls.offsetSmooth = 2f;
		controls.groundCheckObject = Make("GroundCheck", chaser, 0f, -0.1f, 0f);
		controls.shadowObject = Make("Shadow", chaser);
		return chaser;
	}

	static void Follower(string name, float y, Vector3 center, Vector3 size) {
		// Starts at the player's z 14 at the given height. The tag equals the name, so
		// GroundLoopCollider and CoinCollector each carry their own tag.
		GameObject follower = Make(name, null, 0f, y, 14f);
		follower.tag = name;
		Rigidbody body = follower.AddComponent<Rigidbody>();
		// Kinematic and without gravity, so only its script moves it; a kinematic body still
		// reports trigger contacts for its box.
		body.isKinematic = true;
		body.useGravity = false;
		BoxCollider box = follower.AddComponent<BoxCollider>();
		box.center = center;
		box.size = size;
		box.isTrigger = true;
		follower.AddComponent<GroundFollowPlayer>();
	}

	/// <summary>The canvas: the game panel (HUD), the pause, game-over and level-finished menus.</summary>
	static void BuildMenus(LevelManager level) {
		GameObject canvas = Make("LevelCanvas", null);
		canvas.AddComponent<Canvas>();
		GameObject game = Menu("GamePanel", canvas);
		GameObject pause = Menu("PausePanel", canvas);
		level.gameOverPanel = Menu("GameOverPanel", canvas);
		level.levelFinishedPanel = Menu("LevelFinishedPanel", canvas);

		// Pause menu
		UnpauseGameButton unpause = Make("UnpauseButton", pause).AddComponent<UnpauseGameButton>();
		// Unpausing returns to the game panel, while the HUD's pause button points the other way,
		// to the pause panel.
		unpause.menu = game;
		unpause.levelText = Label(pause.transform, "PauseLevelText", "");
		unpause.levelTextShade = Label(pause.transform, "PauseLevelTextShade", "");
		Press(unpause.gameObject, unpause.UnpauseGame);
		// Makes PauseHomeButton and PauseRetryButton; the game-over menu gets its own pair the
		// same way.
		HomeRetry("Pause", pause);
		ToggleSoundButton sound = Make("SoundButton", pause).AddComponent<ToggleSoundButton>();
		sound.soundOn = new Sprite("SoundOn");
		sound.soundOff = new Sprite("SoundOff");
		Press(sound.gameObject, sound.SoundButtonPressed);
		ToggleMusicButton music = Make("MusicButton", pause).AddComponent<ToggleMusicButton>();
		music.musicOn = new Sprite("MusicOn");
		music.musicOff = new Sprite("MusicOff");
		Press(music.gameObject, music.MusicButtonPressed);

		// HUD
		level.scoreText = Label(game.transform, "Score", "");
		level.collectablesCount = Label(game.transform, "CollectablesCount", "");
		PauseButton pauseButton = Make("PauseButton", game).AddComponent<PauseButton>();
		pauseButton.menu = pause;
		Press(pauseButton.gameObject, pauseButton.PauseGame);
		// The out parameters write straight into the manager's text and image fields for each of
		// the three panels.
		level.missionPanel1 = MissionPanel(1, game, out level.missionPanelText1, out level.missionPanelImage1);
		level.missionPanel2 = MissionPanel(2, game, out level.missionPanelText2, out level.missionPanelImage2);
		level.missionPanel3 = MissionPanel(3, game, out level.missionPanelText3, out level.missionPanelImage3);
		level.missionSprite0 = new Sprite("PointsMission"); level.missionSprite1 = new Sprite("DistanceMission");
		level.missionSprite2 = new Sprite("CoinsMission"); level.missionSprite3 = new Sprite("MagnetsMission");
		level.missionSprite4 = new Sprite("DoubleCoinsMission"); level.missionSprite5 = new Sprite("ShieldsMission");
		level.missionSprite6 = new Sprite("SpringsMission"); level.missionSprite7 = new Sprite("JumpsMission");
		level.missionSprite8 = new Sprite("SlidesMission"); level.missionSprite9 = new Sprite("SewersMission");
		level.missionSprite10 = new Sprite("SpeedUpsMission");
		level.powerUpIndicator1 = Indicator("PowerUpIndicator1", game);
		level.powerUpIndicator2 = Indicator("PowerUpIndicator2", game);
		level.powerUpIndicator3 = Indicator("PowerUpIndicator3", game);
		level.powerUpIndicator4 = Indicator("PowerUpIndicator4", game);
		level.currentLevelTextShade = Label(game.transform, "CurrentLevelTextShade", "").gameObject;
		// The level text is a child of its shade, so it moves and hides with it. The manager
		// receives both as GameObjects, not as Text.
		level.currentLevelText = Label(level.currentLevelTextShade.transform, "CurrentLevelText", "").gameObject;
		level.tapToStartImage = Make("TapToStart", game);
		level.tapToStartImage.AddComponent<Image>();
		level.smokeSpriteObject = Make("SmokeSprite", game);
		level.smokeSpriteObject.AddComponent<Image>().enabled = false;
		level.smokeSpriteObject.AddComponent<Animator>().AddClip("SmokeInterface", 5f);
		level.coinCollectedSprite = Make("CoinCollectedSprite", game);
		Animation coinCollected = level.coinCollectedSprite.AddComponent<Animation>();
		coinCollected.AddClip(new AnimationClip("CoinCollected", 0.3f), "CoinCollected");
		coinCollected.playAutomatically = false;

		// Tutorial hints, played by the game panel's tutorial animator.
		GameObject tutorial = Make("TutorialPanel", game);
		// The animator for the tutorial hints sits on TutorialPanel, a child of the game panel,
		// not on the game panel itself.
		level.gamePanelAnimator = tutorial.AddComponent<Animator>();
		// Nine states, each 0.5 long. Several hint triggers built in Tutorial1 and Tutorial2 carry
		// scripts with the same names as these states.
		foreach (string state in new[] { "JumpTutorial", "SlideTutorial", "TurnLeftTutorial", "TurnRightTutorial", "BackFromTutorial", "OutfitTutorial", "PowerUpsTutorial", "SewageSmellTutorial", "FadeFromBlack" })
			level.gamePanelAnimator.AddClip(state, 0.5f);
		level.tutorialText = Label(tutorial.transform, "TutorialText", "");
		level.tutorialTextShade = Label(tutorial.transform, "TutorialTextShade", "");
		level.tutorialHand = Make("TutorialHand", tutorial);
		level.tutorialSwipeTrail = Make("TutorialSwipeTrail", tutorial);
		level.tutorialOutfit = Make("TutorialOutfit", tutorial);
		level.tutorialPowerUps = Make("TutorialPowerUps", tutorial);
		level.tutorialSewageSmell = Make("TutorialSewageSmell", tutorial);

		// Game-over menu
		Label(level.gameOverPanel.transform, "PointsCollectedGameover", "");
		Label(level.gameOverPanel.transform, "CoinsCollectedGameover", "");
		Label(level.gameOverPanel.transform, "KissesNumberGameover", "");
		ContinueScript continueButton = Make("ContinueButtonGameover", level.gameOverPanel).AddComponent<ContinueScript>();
		// Continuing returns to the game panel, as unpausing does.
		continueButton.menu = game;
		continueButton.buyOrange = new Sprite("BuyOrange");
		continueButton.buyGrey = new Sprite("BuyGrey");
		continueButton.use = new Sprite("UseKiss");
		continueButton.textAnimation = Make("ContinueText", continueButton.gameObject);
		Animator text = continueButton.textAnimation.AddComponent<Animator>();
		text.AddClip("Idle", 1f);
		text.AddClip("AnimateText", 1f);
		Press(continueButton.gameObject, continueButton.ContineGame);
		HomeRetry("GameOver", level.gameOverPanel);

		// Level-finished menu
		Label(level.levelFinishedPanel.transform, "PointsCollectedLevelCompleted", "");
		Label(level.levelFinishedPanel.transform, "CoinsCollectedLevelCompleted", "");
		// Like the home and retry buttons, the next-level button is given no menuManager.
		NextLevelButton next = Make("NextButton", level.levelFinishedPanel).AddComponent<NextLevelButton>();
		Press(next.gameObject, next.NextLevelClicked);

		// The player's totals, shown over the menus.
		GameObject totals = Make("GlobalNumbers", canvas);
		Label(totals.transform, "GlobalPointsNumber", "");
		Label(totals.transform, "GlobalCoinsNumber", "");
		Label(totals.transform, "GlobalKissesNumber", "");

		// The menu manager wakes after the menus' scripts and hides the menus it does not show;
		// so the pause menu's scripts, awake by then, run before the pause button's each frame.
		MenuManager menus = Make("MenuManager", canvas).AddComponent<MenuManager>();
		menus.CurrentMenu = game.GetComponent<Menu>();
		menus.disabledObjects = new[] { pause, level.gameOverPanel, level.levelFinishedPanel };
		// One MenuManager is shared by the level and the pause, unpause and continue buttons.
		level.menuManager = pauseButton.menuManager = unpause.menuManager = continueButton.menuManager = menus;
	}

	static GameObject Menu(string name, GameObject canvas) {
		GameObject menu = Make(name, canvas);
		// These keys tie the IsOpen flag to the states Open and Closed. Menu.Update checks for the
		// state named Open, so the names must match.
		Animator animator = menu.AddComponent<Animator>();
		animator.transitions["IsOpen"] = "Open";
		animator.transitions["!IsOpen"] = "Closed";
		// Animator and CanvasGroup are added before Menu, so both already exist when Menu's Awake
		// looks them up.
		menu.AddComponent<CanvasGroup>();
		menu.AddComponent<Menu>();
		return menu;
	}

	static void HomeRetry(string menu, GameObject parent) {
		HomeButton home = Make(menu + "HomeButton", parent).AddComponent<HomeButton>();
		Press(home.gameObject, home.GoBackToMainMenu);
		RetryButton retry = Make(menu + "RetryButton", parent).AddComponent<RetryButton>();
		Press(retry.gameObject, retry.RestartGame);
	}

	static GameObject MissionPanel(int n, GameObject parent, out GameObject text, out GameObject image) {
		GameObject panel = Make("MissionPanel" + n, parent);
		Animation done = panel.AddComponent<Animation>();
		done.AddClip(new AnimationClip("MissionDone", 1f), "MissionDone");
		done.playAutomatically = false;
		text = Label(panel.transform, "MissionPanelText" + n, "").gameObject;
		image = Make("MissionPanelImage" + n, panel);
		image.AddComponent<Image>();
		return panel;
	}

	/// <summary>A power-up indicator: its emptying clip lasts 1 at speed 1, the animator's speed stretches it over the power-up's time.</summary>
	static GameObject Indicator(string name, GameObject parent) {
		GameObject indicator = Make(name, parent);
		indicator.AddComponent<Image>();
		// The event sits at time 1, the clip's end, and names TurnOffObject.
		// TurnOffPowerUpIndicator is added beside it on the same object.
		indicator.AddComponent<Animator>().AddClip("IndicatorEmptying", 1f, new AnimationEvent { time = 1f, functionName = "TurnOffObject" });
		indicator.AddComponent<TurnOffPowerUpIndicator>();
		Make("Fill", indicator).AddComponent<Image>();
		return indicator;
	}

	// ---------- prefabs ----------

	/// <summary>A road piece: the road's top at its position's height, 200 long around it, and at its end the trigger that moves it ahead.</summary>
	static GameObject Road(string name) {
		GameObject road = Make(name, null);
		BoxCollider ground = road.AddComponent<BoxCollider>();
		// Centre -0.5 with height 1 puts the box's top exactly at the piece's own y. At 200 long
		// it runs from z -100 to 100 around its position.
		ground.center = new Vector3(0f, -0.5f, 0f);
		ground.size = new Vector3(26f, 1f, 200f);
		// Placed at z 100, the piece's far end, and 3 under its top, the height at which the
		// GroundLoopCollider box moves.
		GameObject translator = Make("GroundTranslator", road, 0f, -3f, 100f);
		Box(translator, 0f, 26f, 2f, 2f, true);
		translator.AddComponent<GroundTranslator>().groundType = 0;
		return road;
	}

	static GameObject Coin() {
		// Built at y -100, far under the road top at -6.7, before it becomes a prefab.
		GameObject coin = Make("Coin", null, 0f, -100f, 0f);
		coin.tag = "Collectable";
		SphereCollider sphere = coin.AddComponent<SphereCollider>();
		sphere.radius = 0.6f;
		// A trigger sphere of radius 0.6; value is 5 for every coin copied from this prefab.
		sphere.isTrigger = true;
		coin.AddComponent<CollectableScript>().value = 5;
		Animation spin = Make("CoinModel", coin).AddComponent<Animation>();
		// The spin is on the CoinModel child, so the coin's own transform and trigger stay still.
		spin.AddClip(new AnimationClip("CoinRotation", 1f) { wrapMode = WrapMode.Loop }, "CoinRotation");
		return coin;
	}

	/// <summary>A power-up: the holder with its pick-up clip, the collectable inside it.</summary>
	static GameObject PowerUp(string name, Type script, string spriteField) {
		GameObject holder = Make(name + "PowerUp", null);
		holder.tag = "PowerUp";
		Animation picked = holder.AddComponent<Animation>();
		// The clip is 0.5 long and ends with a DestroyGameObject event at 0.5.
		// DestroyPowerUpObject is added next to it on the holder.
		picked.AddClip(new AnimationClip("PowerUpPicked", 0.5f, new AnimationEvent { time = 0.5f, functionName = "DestroyGameObject" }), "PowerUpPicked");
		picked.playAutomatically = false;
		holder.AddComponent<DestroyPowerUpObject>();
		// The pick-up trigger and the collectable script sit on a child named for the power-up,
		// not on the tagged holder.
		GameObject collectable = Make(name, holder);
		SphereCollider sphere = collectable.AddComponent<SphereCollider>();
		sphere.radius = 1f;
		sphere.isTrigger = true;
		Component pick = collectable.AddComponent(script);
		// The sprite field is looked up by name on the script type, so a name that type lacks
		// makes GetField return null and SetValue throw. The sprite gets a name such as
		// MagnetIndicator.
		script.GetField(spriteField).SetValue(pick, new Sprite(name + "Indicator"));
		return holder;
	}

	static GameObject Car() {
		GameObject car = Make("Car", null);
		car.tag = "Car";
		Rigidbody body = car.AddComponent<Rigidbody>();
		body.constraints = RigidbodyConstraints.FreezeRotation;
		// The car does not fall, and with rotation frozen, collisions cannot spin it.
		body.useGravity = false;
		// Centre 1.25 and height 2.5, so it covers 0 to 2.5; it is 3 wide and 6 long.
		Box(car, 1.25f, 3f, 2.5f, 6f, false);
		AudioSource engine = car.AddComponent<AudioSource>();
		engine.loop = true;
		car.AddComponent<ObstacleScript>();
		// The movement script starts disabled, so a copy stands still until it is enabled.
		car.AddComponent<ObstaclesMovementScript>().enabled = false;
		return car;
	}

	/// <summary>A sequence, 400 long from its position; at its start the trigger that makes the next one.</summary>
	static GameObject Sequence(string name) {
		GameObject sequence = Make(name, null);
		// Placed at the sequence's start, z 0, and 3 under its position, the same depth as the
		// road pieces' triggers.
		GameObject recreator = Make("ObstacleRecreator", sequence, 0f, -3f, 0f);
		recreator.tag = "Sequence";
		Box(recreator, 0f, 26f, 2f, 2f, true);
		recreator.AddComponent<ObstacleRecreator>();
		return sequence;
	}

	/// <summary>The easy band: the middle lane stays free of obstacles; coins, a power-up, a speed-up line and a green sewer lie in it.</summary>
	static GameObject Sequence1(PowerUpCollectableScript spot) {
		GameObject sequence = Sequence("Sequence_1_1");
		// Five coin spots in the middle lane at z 30, 36, 42, 48 and 54, each 1 above the road.
		for (int i = 0; i < 5; i++)
			Make("CoinSpot", sequence, 0f, 1f, 30f + 6f * i).AddComponent<CollectableSpawnerScript>();
		// A Barrier box with centre 0.75 and height 1.5 spans 0 to 1.5 over the road.
		Obstacle("Barrier", sequence, -Lane, 60f, 0.75f, 1.5f);
		// A HighBar with centre 2.5 and height 2 spans 1.5 to 3.5, leaving the 1.5 under it clear.
		Obstacle("HighBar", sequence, Lane, 80f, 2.5f, 2f);
		Spot(spot, sequence, 0f, 110f);
		for (int i = 0; i < 5; i++)
			Make("CoinSpot", sequence, 0f, 1f, 125f + 6f * i).AddComponent<CollectableSpawnerScript>();
		Obstacle("Barrier", sequence, Lane, 150f, 0.75f, 1.5f);
		// The arc of 10 coins starts right above the barrier, in the same lane and at z 150.
		Make("CoinArc", sequence, Lane, 1f, 150f).AddComponent<CoinGenerator>().coinsNumber = 10;
		Obstacle("Barrier", sequence, -Lane, 170f, 0.75f, 1.5f);
		// The speed-up trigger, 4 wide, covers the middle lane only.
		GameObject speedUp = Make("SpeedUp", sequence, 0f, 0f, 200f);
		Box(speedUp, 1f, 4f, 2f, 2f, true);
		speedUp.AddComponent<SpeedUpScript>();
		Obstacle("HighBar", sequence, -Lane, 260f, 2.5f, 2f);
		GameObject sewer = Make("StreetWell2", sequence, 0f, 0f, 300f);
		// The sewer trigger is 4 by 4 by 4 and centred 2 up, so it covers 0 to 4 over the road.
		Box(sewer, 2f, 4f, 4f, 4f, true);
		sewer.AddComponent<AudioSource>().loop = true;
		sewer.AddComponent<SmokeScript>();
		Obstacle("Barrier", sequence, Lane, 390f, 0.75f, 1.5f);
		return sequence;
	}

	/// <summary>The second band: a road hole that opens as the player nears it, town obstacles, ramps.</summary>
	static GameObject Sequence2(PowerUpCollectableScript spot) {
		GameObject sequence = Sequence("Sequence_2_1");
		// Its box, with centre -0.45 and height 1, spans -0.95 to 0.05, so it barely rises over
		// the road top.
		GameObject hole = Obstacle("RoadHole", sequence, 0f, 100f, -0.45f, 1f);
		Animation open = hole.AddComponent<Animation>();
		open.AddClip(new AnimationClip("RoadHoleOpen", 1f), "RoadHoleOpen");
		open.playAutomatically = false;
		// The trigger is a child placed 40 before the hole, at z 60 in the sequence.
		GameObject holeTrigger = Make("RoadHoleTrigger", hole, 0f, 0f, -40f);
		Box(holeTrigger, 1f, 4f, 2f, 2f, true);
		holeTrigger.AddComponent<PlayRoadHoleAnimation>();
		// Both town obstacles are children of this holder at local z 0, so they stand at z 200 in
		// the side lanes and leave the middle lane open. The holder and both obstacles carry the
		// TownObstacle tag.
		GameObject town = Make("TownObstacle", sequence, 0f, 0f, 200f);
		town.tag = "TownObstacle";
		Obstacle("TownObstacle", town, -Lane, 0f, 1.5f, 3f).tag = "TownObstacle";
		Obstacle("TownObstacle", town, Lane, 0f, 1.5f, 3f).tag = "TownObstacle";
		// Both ramps stand at z 180 in the side lanes, each with its trigger 20 before it at z
		// 160.
		Ramp("RampaLeft", "RampLeftAnimation", sequence, -Lane);
		Ramp("RampaRight", "RampRightAnimation", sequence, Lane);
		Spot(spot, sequence, 0f, 300f);
		for (int i = 0; i < 5; i++)
			Make("CoinSpot", sequence, -Lane, 1f, 320f + 6f * i).AddComponent<CollectableSpawnerScript>();
		return sequence;
	}

	/// <summary>The third band: a car that starts when the player reaches its trigger, a car crossing, steep ground.</summary>
	static GameObject Sequence3(GameObject car) {
		GameObject sequence = Sequence("Sequence_3_1");
		// Placed at z 40, 26 wide and spanning 0 to 6 in height, so it is reached from any lane.
		GameObject activate = Make("ActivateCarsCollider", sequence, 0f, 0f, 40f);
		Box(activate, 3f, 26f, 6f, 2f, true);
		activate.AddComponent<ActivateCars>();
		CarSpawnerScript spawner = Make("CarSpawner", sequence, -Lane, 0f, 250f).AddComponent<CarSpawnerScript>();
		// All nine car fields point at the one car prefab.
		spawner.car1 = spawner.car2 = spawner.car3 = spawner.car4 = spawner.car5 = spawner.car6 = spawner.car7 = spawner.car8 = spawner.car9 = car;
		spawner.carSpeed = 15f;
		// Placed at x -20, beyond the left lane at -8.3, and at z 150; its 4-long clip does not
		// start on its own.
		GameObject crossing = Make("Car1AAnimationHolderLeft", sequence, -20f, 0f, 150f);
		crossing.tag = "CarAnimation";
		crossing.AddComponent<Animation>().AddClip(new AnimationClip("Car1AAnimation", 4f), "Car1AAnimation");
		crossing.animation.playAutomatically = false;
		GameObject steep = Make("SteepGround", sequence, 0f, 0f, 300f);
		BoxCollider slope = steep.AddComponent<BoxCollider>();
		// Centre z 20 with length 40 puts the slope from z 300 to 340. At 4 wide it covers the
		// middle lane, with its top at the holder's y.
		slope.center = new Vector3(0f, -0.5f, 20f);
		slope.size = new Vector3(4f, 1f, 40f);
		steep.AddComponent<SteepGroundScript>();
		for (int i = 0; i < 5; i++)
			Make("CoinSpot", sequence, Lane, 1f, 200f + 6f * i).AddComponent<CollectableSpawnerScript>();
		return sequence;
	}

	/// <summary>The fourth band: a barrel that rolls (an obstacle with a body) and obstacles in every lane.</summary>
	static GameObject Sequence4(PowerUpCollectableScript spot) {
		GameObject sequence = Sequence("Sequence_4_1");
		// Nested three deep: Barrel1 at z 120 in the middle lane, then BarrelHolder, then the
		// Barrel obstacle at their origin. Its box spans 0 to 1.5, like a Barrier.
		GameObject barrel = Obstacle("Barrel", Make("BarrelHolder", Make("Barrel1", sequence, 0f, 0f, 120f)), 0f, 0f, 0.75f, 1.5f);
		// Unlike the other obstacles, this one gets a body, with no gravity and frozen rotation.
		Rigidbody body = barrel.AddComponent<Rigidbody>();
		body.constraints = RigidbodyConstraints.FreezeRotation;
		body.useGravity = false;
		Obstacle("Barrier", sequence, -Lane, 220f, 0.75f, 1.5f);
		Obstacle("HighBar", sequence, 0f, 220f, 2.5f, 2f);
		Obstacle("Barrier", sequence, Lane, 300f, 0.75f, 1.5f);
		Spot(spot, sequence, -Lane, 260f);
		// The coin arc starts in the middle lane at z 120, where the barrel is.
		Make("CoinArc", sequence, 0f, 1f, 120f).AddComponent<CoinGenerator>().coinsNumber = 10;
		return sequence;
	}

	/// <summary>The first tutorial: jump, slide, left, right, coins, then the controls come back.</summary>
	static GameObject Tutorial1() {
		GameObject tutorial = Make("Tutorial1", null);
		// Hint triggers sit at z 30, 70, 110 and 150, 40 apart. They are followed by coins at 170
		// to 194, the collectables hint at 205 and the end at 250.
		Hint("JumpTutorial", typeof(JumpTutorial), tutorial, 30f);
		Hint("SlideTutorial", typeof(SlideTutorial), tutorial, 70f);
		Hint("TurnLeftTutorial", typeof(TurnLeftTutorial), tutorial, 110f);
		Hint("TurnRightTutorial", typeof(TurnRightTutorial), tutorial, 150f);
		for (int i = 0; i < 5; i++)
			Make("CoinSpot", tutorial, 0f, 1f, 170f + 6f * i).AddComponent<CollectableSpawnerScript>();
		Hint("CollectablesTutorial", typeof(CollectablesTutorial), tutorial, 205f);
		Hint("EndTutorial", typeof(EndTutorial), tutorial, 250f);
		return tutorial;
	}

	/// <summary>The second tutorial: power-ups (a double-coins one ahead), the green sewer (one ahead), then the controls come back.</summary>
	static GameObject Tutorial2() {
		GameObject tutorial = Make("Tutorial2", null);
		Hint("DoubleCoinsTutorial", typeof(DoubleCoinsTutorial), tutorial, 30f);
		// Built with PowerUp directly rather than through Prefab, and parented to the tutorial, so
		// it becomes part of the tutorial prefab.
		GameObject doubleCoins = PowerUp("DoubleCoins", typeof(DoubleCoinsCollectableScript), "doubleIndicatorSprite");
		doubleCoins.transform.SetParent(tutorial.transform);
		// Set after SetParent, so the position is local: 20 past the hint at z 30.
		doubleCoins.transform.localPosition = new Vector3(0f, 1f, 50f);
		for (int i = 0; i < 5; i++)
			Make("CoinSpot", tutorial, 0f, 1f, 70f + 6f * i).AddComponent<CollectableSpawnerScript>();
		Hint("SewageSmellTutorial", typeof(SewageSmellTutorial), tutorial, 130f);
		GameObject sewer = Make("StreetWell2", tutorial, 0f, 0f, 150f);
		Box(sewer, 2f, 4f, 4f, 4f, true);
		sewer.AddComponent<AudioSource>().loop = true;
		sewer.AddComponent<SmokeScript>();
		Hint("EndTutorial", typeof(EndTutorial), tutorial, 220f);
		return tutorial;
	}

	static void Hint(string name, Type script, GameObject tutorial, float z) {
		GameObject hint = Make(name, tutorial, 0f, 0f, z);
		// A trigger 26 wide, 6 high from the road and 2 deep, spanning all lanes.
		Box(hint, 3f, 26f, 6f, 2f, true);
		hint.AddComponent(script);
	}

	static GameObject Obstacle(string name, GameObject parent, float x, float z, float centerY, float height) {
		GameObject obstacle = Make(name, parent, x, 0f, z);
		// Every obstacle box is 4 wide and 1 deep. With lanes 8.3 apart, boxes in neighbouring
		// lanes leave 4.3 between them.
		Box(obstacle, centerY, 4f, height, 1f, false);
		obstacle.AddComponent<ObstacleScript>();
		return obstacle;
	}

	/// <summary>A power-up spot, holding the four power-up prefabs as the template does.</summary>
	static void Spot(PowerUpCollectableScript template, GameObject sequence, float x, float z) {
		// Placed 1 above the road. The four fields copy references, so every spot points at the
		// same four prefabs.
		PowerUpCollectableScript spot = Make("PowerUpSpot", sequence, x, 1f, z).AddComponent<PowerUpCollectableScript>();
		spot.magnetPowerUp = template.magnetPowerUp;
		spot.shieldPowerup = template.shieldPowerup;
		spot.springsPowerUp = template.springsPowerUp;
		spot.doubleCoinsPowerUp = template.doubleCoinsPowerUp;
	}

	static void Ramp(string name, string clip, GameObject sequence, float x) {
		GameObject ramp = Make(name, sequence, x, 0f, 180f);
		Animation raise = ramp.AddComponent<Animation>();
		raise.AddClip(new AnimationClip(clip, 1f), clip);
		raise.playAutomatically = false;
		GameObject trigger = Make("RampTrigger", ramp, 0f, 0f, -20f);
		Box(trigger, 1f, 4f, 2f, 2f, true);
		trigger.AddComponent<RampTriggerScript>();
	}

	// ---------- helpers ----------

	static GameObject Prefab(GameObject go) { return EngineHost.MakePrefab(go); }

	static GameObject Make(string name, GameObject parent, float x = 0f, float y = 0f, float z = 0f) {
		// A null parent passes a null transform, giving a root object whose local position is then
		// its world position.
		GameObject go = Child(parent != null ? parent.transform : null, name);
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}

	/// <summary>
	/// Only the centre's y can be offset; x and z stay 0, so every box is centred on its object's x
	/// and z.
	/// </summary>
	static BoxCollider Box(GameObject go, float centerY, float width, float height, float depth, bool trigger) {
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.center = new Vector3(0f, centerY, 0f);
		box.size = new Vector3(width, height, depth);
		box.isTrigger = trigger;
		return box;
	}
}
