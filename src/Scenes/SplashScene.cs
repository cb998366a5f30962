/*
 * Scene 0, "Splash": the splash clip with its two sounds, the resolution check, and the objects
 * that are kept across scenes (game manager with its text assets, loading canvas, loading screen,
 * game center, backend, CMS, in-app stores, notifications). Built in code as the editor's scene
 * would hold it; art is left out.
 */
using UnityEngine;
using UnityEngine.UI;

using static SceneParts;

public static class SplashScene {

	public static void Build() {
		GameObject camera = new GameObject("Main Camera");
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();

		GameObject splash = new GameObject("Splash");
		splash.AddComponent<SplashController>();
		SplashSounds sounds = splash.AddComponent<SplashSounds>();
		sounds.logoSound = new GameObject("LogoSound").AddComponent<AudioSource>();
		sounds.chasingSound = new GameObject("ChasingSound").AddComponent<AudioSource>();
		sounds.logoSound.transform.SetParent(splash.transform);
		sounds.chasingSound.transform.SetParent(splash.transform);
		Animation splashAnimation = splash.AddComponent<Animation>();
		splashAnimation.AddClip(new AnimationClip("SplashAnimation", 6.5f,
			new AnimationEvent { time = 0.5f, functionName = "PlayLogoSound" },
			new AnimationEvent { time = 3f, functionName = "PlayChasingSound" }), "SplashAnimation");

		new GameObject("PhoneSpecificationCheck").AddComponent<PhoneSpecificationCheck>();

		BuildKeptObjects();
	}

	/// <summary>The objects that live on from the splash through every scene.</summary>
	static void BuildKeptObjects() {
		GameObject backend = new GameObject("BackgroundManager");
		BackendManager backendManager = backend.AddComponent<BackendManager>();

		RunnerGameManager manager = new GameObject("RunnerGameManager").AddComponent<RunnerGameManager>();
		manager.missionsConfigFile = Resources.Load<TextAsset>("missions");
		manager.pricesConfig = Resources.Load<TextAsset>("prices");
		manager.backendManager = backendManager;

		GameObject holder = new GameObject("LoadingCanvasHolder");
		holder.AddComponent<Canvas>().enabled = false;
		LoadingCanvasController loading = holder.AddComponent<LoadingCanvasController>();
		loading.tips = new Sprite[] { new Sprite("Tip1"), new Sprite("Tip2"), new Sprite("Tip3") };
		loading.tipsImage = Picture(holder.transform, "TipsImage");
		loading.loadingDots = Picture(holder.transform, "LoadingDots");
		loading.fadeOverlay = Picture(holder.transform, "FadeOverlay");
		Animator canvasAnimator = holder.AddComponent<Animator>();
		// The transition shows the canvas, covers the load and then hides it and lets play begin.
		AnimationClip transition = canvasAnimator.AddClip("LoadingCanvasTransition", 3f,
			new AnimationEvent { time = 2.5f, functionName = "CloseLoadingCnavas" },
			new AnimationEvent { time = 3f, functionName = "EnableInteraction" });
		transition.SetCurve("", typeof(Canvas), "m_Enabled", new AnimationCurve(new Keyframe(0f, 1f)));

		GameObject loadingScreen = new GameObject("LoadingScreenHolder");
		loadingScreen.AddComponent<Animator>();
		loadingScreen.AddComponent<LoadingScreen>();
		Child(loadingScreen.transform, "FadingBlackTexture");
		Child(loadingScreen.transform, "LoadingScreen");

		new GameObject("WBGameCenter").AddComponent<WBGameCenter>();
		new GameObject("ZenvirixCMS").AddComponent<ZenvirixCMS>();
		new GameObject("ZenvirixAndroidInApps").AddComponent<ZenvirixAndroidInApps>();
		new GameObject("AndroidInApp").AddComponent<AndroidInApp>();
		new GameObject("NotifficationsManager").AddComponent<NotifficationsManager>();
	}
}
