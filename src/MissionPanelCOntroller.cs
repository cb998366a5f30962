/*
 * Fills the mission panel for one map point: headline, best score and up to three goal lines.
 * Awake splits the text asset into rows, one per level index. MissionShow picks the row for the
 * clicked index and passes it to DecoratePanel. MissionClick commits the choice, saves progress,
 * and lets the scene that levelManager preloaded activate. That scene is only there because
 * MainMenuSceneController.Start began loading it.
 */
using UnityEngine;
using UnityEngine.UI;

public class MissionPanelCOntroller : MonoBehaviour {
	
	public int missionIndex;
	public Sprite[] missionIcons;
	public Text[] textHolder;
	public Image[] iconHolder;
	public string [] itemNames;
	public Text headline, headlineShadow;
	public string [] missionDeffinitions;
	public TextAsset asset;

	public MainMenuSceneController levelManager;

	public Text bestText, bestShadow;
	public GameObject bestHolder;

	void Awake()
	{
		// Row n describes level n, so the asset needs a row for every index MissionShow can
		// receive.
		missionDeffinitions = asset.text.Split('\n');
	}
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void MissionShow(int index)
	{
		missionIndex = index;
        // Indexes 0 and 40 are titled Tutorial, 99 is Endless, and every other index shows "Level
        // n".
        if (index != 0 && index != 40 && index != 99)
        {
            headline.text = "Level " + index.ToString();
			headlineShadow.text = "Level " + index.ToString();
		}
        else if (index == 99)
        {
			headline.text = "Endless";
			headlineShadow.text = "Endless";
		}
        else
        {
			headline.text = "Tutorial";
			headlineShadow.text = "Tutorial";
		}
		
		// A best score is shown only after the level has been scored above zero.
		if(RunnerGameManager.levelPoints[index] > 0)
		{
			bestHolder.SetActive(true);
            bestText.text = "Best : " + RunnerGameManager.levelPoints[index].ToString();
            bestShadow.text = "Best : " + RunnerGameManager.levelPoints[index].ToString();
        }
		else
		{
			bestHolder.SetActive(false);
		}
		
		DecoratePanel(missionDeffinitions[index]);
	}
	public void MissionClick()
	{
		RunnerGameManager.missionSelected = missionIndex;
		RunnerGameManager.menuDirection = false;
		RunnerGameManager.showMissionMenu = false;
		RunnerGameManager.SaveProgress();
		
		gameObject.SetActive(false);
		LoadingCanvasController.instance.ShowLoadingCanvas();
		levelManager.async.allowSceneActivation = true;
	}
	
	public void DecoratePanel(string mission)
	{
		// Each comma-separated position is a goal type from 0 to 10, which also picks the icon
		// missionIcons[i]; zero entries are skipped. For example "0,500,0,2" gives "Run for 500
		// meters." and "Collect 2 magnets." in slots 0 and 1.
		string[] tasks = mission.Split(',');
		
		// Clears all three slots first, so goals from a previously shown level do not linger.
		for(int i = 0 ; i < 3 ; i ++)
		{
			textHolder[i].text = string.Empty;
			iconHolder[i].enabled = false;
		}
		// Counts filled slots; only three holders exist, so a row may have at most three nonzero
		// entries.
		int indexTask = 0;
		for(int i = 0 ; i < tasks.Length ; i ++)
		{
			int missionNumber = int.Parse(tasks[i]);
			if(missionNumber != 0)
			{
				string taskText = string.Empty;
				switch (i) {
				    case 0:
						taskText = "Get " + tasks[i] + " points.";
						break;
				    case 1:
						taskText = "Run for " + tasks[i] + " meters.";
						break;
				    case 2:
						taskText = "Collect " + tasks[i] + " coins.";
						break;
				    case 3:
						taskText = "Collect " + tasks[i] + " magnet";
						// A count above 1 adds the plural "s".
						if (int.Parse(tasks[i]) > 1)
							taskText+="s.";
						else
							taskText+=".";
						break;
				    case 4:
						taskText = "Collect " + tasks[i] + " double coin";	
						if (int.Parse(tasks[i]) > 1)
								taskText+="s.";
							else
								taskText+=".";
								
						break;
				    case 5:
						taskText = "Collect " + tasks[i] + " shield";	
						if (int.Parse(tasks[i]) > 1)
							taskText+="s.";
						else
							taskText+=".";
						break;
				    case 6:
						taskText = "Collect " + tasks[i] + " spring";	
						if (int.Parse(tasks[i]) > 1)
							taskText+="s.";
						else
							taskText+=".";
						break;
				    case 7:
						taskText = "Jump " + tasks[i] + " times.";
						break;
				    case 8:
						taskText = "Slide " + tasks[i] + " times.";
						break;
				    case 9:
						taskText = "Pass through " + tasks[i] + " green sewer";	
						if (int.Parse(tasks[i]) > 1)
							taskText+="s.";
						else
							taskText+=".";
						break;
				    case 10:
						taskText = "Step on " + tasks[i] + " speedup line";	
						if (int.Parse(tasks[i]) > 1)
							taskText+="s.";
						else
							taskText+=".";
						break;	  
				}
				textHolder[indexTask].text = taskText;
				iconHolder[indexTask].enabled =true;
				iconHolder[indexTask].overrideSprite = missionIcons[i];
				indexTask++;
			}
		}
	}
	
}
