/*
 * Handles the button on the game-over menu that either spends a stored continue to resume the run
 * or buys one with coins. SetAppropriateSprite picks the button's look from the same counts that
 * ContineGame checks. Both read and change static state held in RunnerGameManager and
 * LevelManager. Two timestamps ignore repeated clicks on either action within 2 seconds.
 */
using UnityEngine;
using UnityEngine.UI;

public class ContinueScript : MonoBehaviour {

	public MenuManager menuManager;
	public GameObject menu;
	public Sprite buyOrange;
	public Sprite buyGrey;
	public Sprite use;
	public GameObject textAnimation;
	/// <summary>
	/// Starting at -1 lets the first click through once Time.time passes 1 second, since -1 + 2 =
	/// 1.
	/// </summary>
	private float continueClickedStartTime = -1f;
	private float buyClickedStartTime = -1f;

	/// <summary>
	/// There are three looks: any stored continue shows use; none with enough coins shows buyOrange
	/// (e.g. 0 continues, 150 coins, price 100); otherwise buyGrey.
	/// </summary>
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
		// The continue branch needs a stored continue and 2 seconds since the last accepted one.
		// For example, with the last continue accepted at 10.0, a click at 11.5 is ignored because
		// 12.0 < 11.5 is false.
		if (RunnerGameManager.continues > 0 && continueClickedStartTime+2f < Time.time) {
			Time.timeScale = 1;
			continueClickedStartTime = Time.time;
			RunnerGameManager.continues--;
			menuManager.ShowMenu(menu);
			// ShowMenu first makes menu the current menu, and then the Menu on this button's
			// parent is closed.
			menuManager.CloseMenu (transform.parent.gameObject.GetComponent<Menu>());
			LevelManager.levelManager.shieldPuffParticle.particleSystem.Play();
			// Both branches remove pooled grandchildren within 200 units of the player, except
			// ActivateCarsCollider and PowerUp or Sequence tags, and remove car animation holders
			// within 400 units. A TownObstacle death also removes the TownObstacle-tagged siblings
			// of the obstacle that killed the player.
			if(LevelManager.deathObstacle != null && LevelManager.deathObstacle.tag == "TownObstacle"){
				foreach(Transform child in LevelManager.levelManager.obstaclesPool.transform){
					foreach(Transform grandChild in child.gameObject.transform){
						if(Vector3.Distance(LevelManager.levelManager.player.transform.position,grandChild.gameObject.transform.position)<200&&grandChild.gameObject.name!="ActivateCarsCollider"&&grandChild.gameObject.tag!="PowerUp"&&grandChild.gameObject.tag!="Sequence"){
							Destroy(grandChild.gameObject);
						}
						if(grandChild.name=="Car1AAnimationHolderLeft"||grandChild.name=="Car1BAnimationHolderLeft"||grandChild.name=="Car1AAnimationHolderRight"||grandChild.name=="Car1BAnimationHolderRight"){
							if(Vector3.Distance(LevelManager.levelManager.player.transform.position,grandChild.gameObject.transform.position)<400){
								Destroy(grandChild.gameObject);
							}
						}
					}
				}
				// This reads deathObstacle's parent, so the obstacle must have one.
				foreach(Transform child in LevelManager.deathObstacle.transform.parent.gameObject.transform){
					if(child.gameObject.tag=="TownObstacle"){
						Destroy(child.gameObject);
					}
				}
			}else{
				// Every other death, including a null deathObstacle, only clears the obstacles
				// near the player.
				foreach(Transform child in LevelManager.levelManager.obstaclesPool.transform){
					foreach(Transform grandChild in child.gameObject.transform){
						if(Vector3.Distance(LevelManager.levelManager.player.transform.position,grandChild.gameObject.transform.position)<200&&grandChild.gameObject.name!="ActivateCarsCollider"&&grandChild.gameObject.tag!="PowerUp"&&grandChild.gameObject.tag!="Sequence"){
							Destroy(grandChild.gameObject);
						}

						if(grandChild.name=="Car1AAnimationHolderLeft"||grandChild.name=="Car1BAnimationHolderLeft"||grandChild.name=="Car1AAnimationHolderRight"||grandChild.name=="Car1BAnimationHolderRight"){
							if(Vector3.Distance(LevelManager.levelManager.player.transform.position,grandChild.gameObject.transform.position)<400){
								Destroy(grandChild.gameObject);
							}
						}
					}
				}
			}
			LevelManager.levelManager.player.GetComponent<PlayerControlls> ().dead = false;

			// After a RoadHole death, ronModel and the shadow position are restored, and the
			// magnet object is shown again only if magnetCollider is active.
			if (LevelManager.deathObstacle != null && LevelManager.deathObstacle.name == "RoadHole") {
				LevelManager.levelManager.ronModel.SetActive (true);
				LevelManager.levelManager.player.GetComponent<PlayerControlls> ().shadowObject.transform.localPosition = new Vector3 (0.0f, 0.111f, -0.17f);
				if (LevelManager.levelManager.player.GetComponent<PlayerControlls> ().magnetCollider.activeSelf) {
					LevelManager.levelManager.player.GetComponent<PlayerControlls> ().magnetObject.SetActive (true);
				}

			}
			if(LevelManager.deathObstacle!=null){
				// A barrel obstacle is removed whole, through its Barrel1 or Barrel2 parent.
				if(LevelManager.deathObstacle.transform.parent.gameObject.name=="Barrel1"||LevelManager.deathObstacle.transform.parent.gameObject.name=="Barrel2"){
					Destroy(LevelManager.deathObstacle.transform.parent.gameObject);
				}
			}
			// A chaserType of 0 selects chaserGirl, 1 selects chaserMan, and any other value
			// selects chaserGirl2. The chaser moves closer now, then every 16 seconds moves closer
			// at 8, 24, 40 and so on and goes away at 16, 32 and so on.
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
			// Physics and player input are turned back on only after the obstacles and chaser are
			// set up.
			LevelManager.levelManager.player.rigidbody.isKinematic = false;
			LevelManager.levelManager.player.gameObject.GetComponent<PlayerControlls> ().enabled = true;

			LevelManager.gameStarted = true;



			if(LevelManager.sound){
				SoundManager.continueShieldKissSound.Play();
			}
			if(LevelManager.sound){
				SoundManager.runningSound.Play();

			}
			// The main theme is lowered to 0.4 only while it is playing with music on.
			if (SoundManager.mainTheme.isPlaying && LevelManager.music) {
				SoundManager.mainTheme.volume = 0.4f;
			}
			// Pooled cars and StreetWell2 objects restart their sounds only if their AudioSource
			// is enabled.
			if(LevelManager.sound){

				foreach(Transform child in LevelManager.levelManager.obstaclesPool.transform){
					foreach(Transform grandChild in child.transform){
						if(grandChild.gameObject.tag=="Car"&&grandChild.gameObject.GetComponent<AudioSource>().enabled){
					    	grandChild.gameObject.GetComponent<AudioSource>().Play();
						}else if(grandChild.gameObject.name=="StreetWell2"&&grandChild.gameObject.GetComponent<AudioSource>().enabled){
							grandChild.gameObject.GetComponent<AudioSource>().Play();
						
						}
					}
				}
			}
			// Both death bools are cleared before the Continue trigger fires.
			LevelManager.levelManager.player.GetComponent<Animator>().SetBool("Dead1",false);
			LevelManager.levelManager.player.GetComponent<Animator>().SetBool("Dead2",false);
			LevelManager.levelManager.player.GetComponent<Animator>().SetTrigger("Continue");
		} else if ( RunnerGameManager.continues == 0 && RunnerGameManager.coins >= RunnerGameManager.continuePrice && buyClickedStartTime+2f < Time.time) {
			buyClickedStartTime = Time.time;
			RunnerGameManager.coins -= RunnerGameManager.continuePrice;
			RunnerGameManager.continues++;
			// The three labels are looked up by name, and GameObject.Find only returns active
			// objects.
			GameObject.Find ("KissesNumberGameover").GetComponent<Text>().text = RunnerGameManager.continues.ToString();
			GameObject.Find ("GlobalKissesNumber").GetComponent<Text>().text = RunnerGameManager.continues.ToString();
			GameObject.Find ("GlobalCoinsNumber").GetComponent<Text>().text = RunnerGameManager.coins.ToString();;
			// The button switches to the use sprite, and AnimateText replays from its start on
			// layer 0.
			GetComponent<Button> ().image.overrideSprite = use;
			textAnimation.GetComponent<Animator>().Play("AnimateText",0,0f);
				}

	}
}
