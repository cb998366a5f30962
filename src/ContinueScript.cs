using UnityEngine;
using UnityEngine.UI;

public class ContinueScript : MonoBehaviour {

	public MenuManager menuManager;
	public GameObject menu;
	public Sprite buyOrange;
	public Sprite buyGrey;
	public Sprite use;
	public GameObject textAnimation;
	private float continueClickedStartTime = -1f;
	private float buyClickedStartTime = -1f;

	public void SetAppropriateSprite(){
		if (RunnerGameManager.continues >0) {
			GetComponent<Button> ().image.overrideSprite = use;
		} else if (RunnerGameManager.continues == 0 && RunnerGameManager.coins >= RunnerGameManager.continuePrice) {
			GetComponent<Button> ().image.overrideSprite = buyOrange;
		} else {
			GetComponent<Button> ().image.overrideSprite = buyGrey;
		}
		textAnimation.GetComponent<Animator> ().Play ("Idle");
	}
	
	public void ContineGame(){
		if (RunnerGameManager.continues > 0 && continueClickedStartTime+2f < Time.time) {
			Time.timeScale = 1;
			continueClickedStartTime = Time.time;
			RunnerGameManager.continues--;
			menuManager.ShowMenu(menu);
			menuManager.CloseMenu (transform.parent.gameObject.GetComponent<Menu>());
			LevelManager.levelManager.shieldPuffParticle.particleSystem.Play();
			if(LevelManager.deathObstacle != null && LevelManager.deathObstacle.tag == "TownObstacle"){
				foreach(Transform ob in LevelManager.levelManager.obstaclesPool.transform){
					foreach(Transform ob2 in ob.gameObject.transform){
						if(Vector3.Distance(LevelManager.levelManager.player.transform.position,ob2.gameObject.transform.position)<200&&ob2.gameObject.name!="ActivateCarsCollider"&&ob2.gameObject.tag!="PowerUp"&&ob2.gameObject.tag!="Sequence"){
							Destroy(ob2.gameObject);
						}
						if(ob2.name=="Car1AAnimationHolderLeft"||ob2.name=="Car1BAnimationHolderLeft"||ob2.name=="Car1AAnimationHolderRight"||ob2.name=="Car1BAnimationHolderRight"){
							if(Vector3.Distance(LevelManager.levelManager.player.transform.position,ob2.gameObject.transform.position)<400){
								Destroy(ob2.gameObject);
							}
						}
					}
				}
				foreach(Transform ob3 in LevelManager.deathObstacle.transform.parent.gameObject.transform){
					if(ob3.gameObject.tag=="TownObstacle"){
						Destroy(ob3.gameObject);
					}
				}
			}else{
				foreach(Transform ob in LevelManager.levelManager.obstaclesPool.transform){
					foreach(Transform ob2 in ob.gameObject.transform){
						if(Vector3.Distance(LevelManager.levelManager.player.transform.position,ob2.gameObject.transform.position)<200&&ob2.gameObject.name!="ActivateCarsCollider"&&ob2.gameObject.tag!="PowerUp"&&ob2.gameObject.tag!="Sequence"){
							Destroy(ob2.gameObject);
						}

						if(ob2.name=="Car1AAnimationHolderLeft"||ob2.name=="Car1BAnimationHolderLeft"||ob2.name=="Car1AAnimationHolderRight"||ob2.name=="Car1BAnimationHolderRight"){
							if(Vector3.Distance(LevelManager.levelManager.player.transform.position,ob2.gameObject.transform.position)<400){
								Destroy(ob2.gameObject);
							}
						}
					}
				}
			}
			LevelManager.levelManager.player.GetComponent<PlayerControlls> ().dead = false;

			if (LevelManager.deathObstacle != null && LevelManager.deathObstacle.name == "RoadHole") {
				LevelManager.levelManager.ronModel.SetActive (true);
				LevelManager.levelManager.player.GetComponent<PlayerControlls> ().shadowObject.transform.localPosition = new Vector3 (0.0f, 0.111f, -0.17f);
				if (LevelManager.levelManager.player.GetComponent<PlayerControlls> ().magnetCollider.activeSelf) {
					LevelManager.levelManager.player.GetComponent<PlayerControlls> ().magnetObject.SetActive (true);
				}

			}
			if(LevelManager.deathObstacle!=null){
				if(LevelManager.deathObstacle.transform.parent.gameObject.name=="Barrel1"||LevelManager.deathObstacle.transform.parent.gameObject.name=="Barrel2"){
					Destroy(LevelManager.deathObstacle.transform.parent.gameObject);
				}
			}
			if (LevelManager.chaserType == 0) {
				LevelManager.levelManager.chaserGirl.GetComponent<ChaserControls> ().GetCloser ();
				LevelManager.levelManager.chaserGirl.GetComponent<ChaserControls> ().InvokeRepeating ("GetCloser", 8f, 16f);
				LevelManager.levelManager.chaserGirl.GetComponent<ChaserControls> ().InvokeRepeating ("GoAway", 16f, 16f);
			} else if (LevelManager.chaserType == 1) {
				LevelManager.levelManager.chaserMan.GetComponent<ChaserControls> ().GetCloser ();
				LevelManager.levelManager.chaserMan.GetComponent<ChaserControls> ().InvokeRepeating ("GetCloser", 8f, 16f);
				LevelManager.levelManager.chaserMan.GetComponent<ChaserControls> ().InvokeRepeating ("GoAway", 16f, 16f);
			} else {
				LevelManager.levelManager.chaserGirl2.GetComponent<ChaserControls> ().GetCloser ();
				LevelManager.levelManager.chaserGirl2.GetComponent<ChaserControls> ().InvokeRepeating ("GetCloser", 8f, 16f);
				LevelManager.levelManager.chaserGirl2.GetComponent<ChaserControls> ().InvokeRepeating ("GoAway", 16f, 16f);
			}
			LevelManager.levelManager.player.rigidbody.isKinematic = false;
			LevelManager.levelManager.player.gameObject.GetComponent<PlayerControlls> ().enabled = true;

			LevelManager.gameStarted = true;



			if(LevelManager.sound){
				SoundManager.continueShieldKissSound.Play();
			}
			if(LevelManager.sound){
				SoundManager.runningSound.Play();

			}
			if (SoundManager.mainTheme.isPlaying && LevelManager.music) {
				SoundManager.mainTheme.volume = 0.4f;
			}
			if(LevelManager.sound){

				foreach(Transform obj in LevelManager.levelManager.obstaclesPool.transform){
					foreach(Transform obj1 in obj.transform){
						if(obj1.gameObject.tag=="Car"&&obj1.gameObject.GetComponent<AudioSource>().enabled){
					    	obj1.gameObject.GetComponent<AudioSource>().Play();
						}else if(obj1.gameObject.name=="StreetWell2"&&obj1.gameObject.GetComponent<AudioSource>().enabled){
							obj1.gameObject.GetComponent<AudioSource>().Play();
						
						}
					}
				}
			}
			LevelManager.levelManager.player.GetComponent<Animator>().SetBool("Dead1",false);
			LevelManager.levelManager.player.GetComponent<Animator>().SetBool("Dead2",false);
			LevelManager.levelManager.player.GetComponent<Animator>().SetTrigger("Continue");
		} else if ( RunnerGameManager.continues == 0 && RunnerGameManager.coins >= RunnerGameManager.continuePrice && buyClickedStartTime+2f < Time.time) {
			buyClickedStartTime = Time.time;
			RunnerGameManager.coins -= RunnerGameManager.continuePrice;
			RunnerGameManager.continues++;
			GameObject.Find ("KissesNumberGameover").GetComponent<Text>().text = 1.ToString();
			GameObject.Find ("GlobalKissesNumber").GetComponent<Text>().text = 1.ToString();
			GameObject.Find ("GlobalCoinsNumber").GetComponent<Text>().text = RunnerGameManager.coins.ToString();;
			GetComponent<Button> ().image.overrideSprite = use;
			textAnimation.GetComponent<Animator>().Play("AnimateText",0,0f);
				}

	}
}
