/*
 * Scene 3, "Test": the scripts made for trying things out and the panel helpers that no game scene
 * uses, each on an object the way it expects, with buttons wired to their public handlers and to
 * the CMS calls of the ZenvirixCMS kept from the splash. Built in code as the editor's scene would
 * hold it; art is left out.
 */
using System.IO;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

using static SceneParts;

/// <summary>
/// Builds the test scene on one canvas: a camera, the trial scripts each on its own object, two
/// menu managers with their panels and buttons, display scripts on labels, two falling bodies, a
/// mesh to combine, score save and load buttons, and buttons that call the CMS singleton. Build
/// only creates objects and adds click listeners, and every handler runs later, when its button is
/// pressed. Panel gives each menu a CanvasGroup and an Animator with IsOpen transitions, and Solid
/// gives each physics object a BoxCollider at a world position.
/// </summary>
public static class TestScene {

	public static void Build() {
		GameObject camera = new GameObject("Main Camera");
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		// The canvas transform is the parent of every panel, label and button built below.
		Transform canvas = new GameObject("Canvas").AddComponent<Canvas>().transform;

		new GameObject("BackendTest").AddComponent<BackendTestScript>();

		GameObject tottaly = new GameObject("TottalyTest");
		tottaly.AddComponent<BoxCollider>();
		tottaly.AddComponent<TottalyTestScript>();

		new GameObject("LevelSelect").AddComponent<LevelSelectSwipe3>();

		// MenuManager_me switching between three menus.
		MenuManager_me managerMe = new GameObject("MenuManager_me").AddComponent<MenuManager_me>();
		managerMe.Menu1 = Panel("Menu1", canvas).gameObject.AddComponent<Menu>();
		managerMe.Menu2 = Panel("Menu2", canvas).gameObject.AddComponent<Menu>();
		// Menu3 starts inactive, while Menu1 and Menu2 stay active. CurrentMenu is set to Menu1
		// before any button exists.
		GameObject menu3 = Panel("Menu3", canvas).gameObject;
		menu3.SetActive(false);
		managerMe.Menu3 = menu3.AddComponent<Menu>();
		managerMe.CurrentMenu = managerMe.Menu1;
		// The lambdas capture managerMe, so the target menu is read from its field when the button
		// is clicked, not when the scene is built.
		AddButton(canvas, "ShowMenu2Button", () => managerMe.ShowMenu(managerMe.Menu2));
		AddButton(canvas, "ShowMenu3Button", () => managerMe.ShowMenu(managerMe.Menu3));

		// MenuManager's panel helpers: a start menu with a ButtonScript button, the objects hidden at
		// Awake (9: map bottom, 10: story), two panels and the animator PlayAnimation triggers.
		GameObject managerObject = new GameObject("MenuManager");
		MenuManager manager = managerObject.AddComponent<MenuManager>();
		manager.menuAnimator = managerObject.AddComponent<Animator>();
		manager.menuAnimator.AddClip("Slide", 1f);
		manager.CurrentMenu = Panel("StartMenu", canvas).gameObject.AddComponent<Menu>();
		Menu secondMenu = Panel("SecondMenu", canvas).gameObject.AddComponent<Menu>();
		// NextMenuButton is a child of the start menu, so it is only active in the hierarchy while
		// that panel is. The tap command only finds active objects.
		GameObject next = Child(manager.CurrentMenu.transform, "NextMenuButton");
		ButtonScript buttonScript = next.AddComponent<ButtonScript>();
		buttonScript.menuManager = manager;
		buttonScript.menu = secondMenu.gameObject;
		// Press reuses this object, adding the Image and Button next to the ButtonScript, and
		// wires the click to ButtonPressed.
		Press(next, buttonScript.ButtonPressed);
		// There are 11 slots. Slots 0 to 8 are plain children named Hidden0 to Hidden8, and slots
		// 9 and 10 are panels that also carry a Menu.
		manager.disabledObjects = new GameObject[11];
		for (int i = 0; i < 9; i++)
			manager.disabledObjects[i] = Child(canvas, "Hidden" + i);
		manager.disabledObjects[9] = Panel("MapBottomMenu", canvas).gameObject;
		manager.disabledObjects[9].AddComponent<Menu>();
		manager.disabledObjects[10] = Panel("StoryMenu", canvas).gameObject;
		manager.disabledObjects[10].AddComponent<Menu>();
		// Both panels start inactive. Their buttons pass the panel's Animator, not its GameObject.
		Animator panel1 = Panel("Panel1", canvas), panel2 = Panel("Panel2", canvas);
		panel1.gameObject.SetActive(false);
		panel2.gameObject.SetActive(false);
		AddButton(canvas, "OpenPanel1Button", () => manager.PlayOpenAnimation(panel1));
		AddButton(canvas, "OpenPanel2Button", () => manager.PlayOpenAnimation(panel2));
		AddButton(canvas, "StopPanel2Button", () => manager.PlayStopAnimation(panel2));
		// The enable and disable buttons both act only on slot 0, Hidden0.
		AddButton(canvas, "EnableObjectButton", () => manager.EnableObject(manager.disabledObjects[0]));
		AddButton(canvas, "DisableObjectButton", () => manager.DisableObject(manager.disabledObjects[0]));
		AddButton(canvas, "MapBottomButton", manager.ShowMenuMapBottom);
		AddButton(canvas, "StoryButton", manager.ShowMenuStory);
		AddButton(canvas, "LoadSceneButton", () => manager.LoadScene("MainMenu"));
		AddButton(canvas, "LoadNoSceneButton", () => manager.LoadScene(""));
		AddButton(canvas, "LoadSceneAsyncButton", () => manager.LoadSceneAsync("Test"));
		// The name Slide matches the only clip added to menuAnimator above.
		AddButton(canvas, "PlayAnimationButton", () => manager.PlayAnimation("Slide"));

		GameObject menuAnimation = new GameObject("MenuAnimation");
		Child(menuAnimation.transform, "AnimatedMenu").AddComponent<Animator>();
		PlayMenuAnimation playMenu = menuAnimation.AddComponent<PlayMenuAnimation>();
		AddButton(canvas, "OpeningAnimationButton", playMenu.PlayOpeningAnimation);
		AddButton(canvas, "ClosingAnimationButton", playMenu.PlayClosingAnimation);

		// Each display script gets a Text on the same object.
		GameObject screenSize = Child(canvas, "ScreenSize");
		screenSize.AddComponent<Text>();
		screenSize.AddComponent<S>();
		GameObject fps = Child(canvas, "FPS");
		fps.AddComponent<Text>();
		fps.AddComponent<HUDFPS3DText>();

		// Two bodies falling, one onto an object tagged Ground and one onto an untagged platform.
		Solid("Ground", new Vector3(10, 0, 0)).tag = "Ground";
		Solid("Platform", new Vector3(20, 0, 0));
		// Each faller starts 5 units above its target, at x 10 and x 20, and gets the same
		// Rigidbody and GroundDestroyer. The only difference between the two cases is the Ground
		// tag on what they land on.
		foreach (GameObject faller in new[] { Solid("Faller", new Vector3(10, 5, 0)), Solid("PlatformFaller", new Vector3(20, 5, 0)) }) {
			faller.AddComponent<Rigidbody>();
			faller.AddComponent<GroundDestroyer>();
		}

		GameObject combined = new GameObject("CombinedMesh");
		combined.transform.position = new Vector3(0, 0, 30);
		// Here i = 1 gives local x = -1 and i = 2 gives x = 1, so two one-triangle meshes sit two
		// units apart under CombinedMesh at z 30. CombineMeshes is added only after both parts
		// exist.
		for (int i = 1; i <= 2; i++) {
			GameObject part = Child(combined.transform, "MeshPart" + i);
			part.transform.localPosition = new Vector3(i * 2 - 3, 0, 0);
			part.AddComponent<MeshFilter>().mesh = new Mesh { vertices = new[] { Vector3.zero, Vector3.up, Vector3.right } };
			part.AddComponent<MeshRenderer>();
		}
		combined.AddComponent<CombineMeshes>();

		// Saves the scores the game center last returned beside the text assets and reads them back.
		string scoresFile = Path.Combine(Resources.Folder, "scores.xml");
		// WBGameCenter.scoresFromServer is read when the button is clicked. Save is given a full
		// path built from Resources.Folder, while Load is given only the name scores.
		AddButton(canvas, "SaveScoresButton", () => new ScoreContainer { status = "YES", scores = WBGameCenter.scoresFromServer }.Save(scoresFile));
		AddButton(canvas, "LoadScoresButton", () => {
			foreach (Score score in ScoreContainer.Load("scores").scores)
				Debug.Log("Loaded score: " + score.rank + " " + score.name + " " + score.score);
		});

		// ZenvirixCMS.Instance is looked up at click time, from the object kept since the splash
		// scene. The two Set buttons take the same option 10 and field 83 that GetValueButton
		// passes directly.
		AddButton(canvas, "GetValueButton", () => ZenvirixCMS.Instance.GetValueFromServer(10, 83));
		AddButton(canvas, "SetOptionIDButton", () => ZenvirixCMS.Instance.SetOptionIDByButton(10));
		AddButton(canvas, "SetFieldIDButton", () => ZenvirixCMS.Instance.SetFieldIDByButton(83));
		AddButton(canvas, "GetValueByButton", () => ZenvirixCMS.Instance.GetValueFromServerByButton());
		AddButton(canvas, "GetTimeButton", () => ZenvirixCMS.Instance.GetCurrentTimeFromServer());
		// The banner checks use id 1, the stickee ads use id 2, and the ad readiness check uses id
		// 3.
		AddButton(canvas, "IsBannerAvailableButton", () => ZenvirixCMS.Instance.IsBannerAvailable(1));
		AddButton(canvas, "ShowBannerButton", () => ZenvirixCMS.Instance.ShowBanner(1));
		AddButton(canvas, "HideBannerButton", () => ZenvirixCMS.Instance.HideBanner());
		AddButton(canvas, "IsStickeeAdsAvailableButton", () => ZenvirixCMS.Instance.IsStickeeAdsAvailable(2));
		AddButton(canvas, "ShowStickeeAdsButton", () => ZenvirixCMS.Instance.ShowStickeeAds(2));
		AddButton(canvas, "IsADreadyButton", () => ZenvirixCMS.Instance.IsADreadyForActionForID(3));
	}

	/// <summary>A panel whose Animator opens and closes on the IsOpen bool, with a CanvasGroup.</summary>
	static Animator Panel(string name, Transform canvas) {
		GameObject panel = Child(canvas, name);
		panel.AddComponent<CanvasGroup>();
		Animator animator = panel.AddComponent<Animator>();
		animator.transitions["IsOpen"] = "Open";
		animator.transitions["!IsOpen"] = "Closed";
		return animator;
	}

	/// <summary>
	/// Solid adds only a collider and no Rigidbody, so the targets do not fall. Only the objects
	/// given a Rigidbody in Build fall.
	/// </summary>
	static GameObject Solid(string name, Vector3 position) {
		GameObject solid = new GameObject(name);
		solid.transform.position = position;
		solid.AddComponent<BoxCollider>();
		return solid;
	}
}
