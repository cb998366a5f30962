/*
 * Places a single coin at this object's position, reusing the first inactive coin in
 * LevelManager.coinsPool or appending a new instance when every pooled coin is active.
 */
using UnityEngine;

public class CollectableSpawnerScript : MonoBehaviour {

	public GameObject coinCollectable;

	void Start () {
		for (int j = 0; j < LevelManager.coinsPool.Count; j++)
			if(LevelManager.coinsPool[j].activeInHierarchy == false){
				LevelManager.coinsPool[j].transform.position = this.transform.position;
				LevelManager.coinsPool[j].SetActive(true);
				break;

		} else if(j == LevelManager.coinsPool.Count - 1){
				GameObject coin = (GameObject) Instantiate(LevelManager.levelManager.coinObject, this.transform.position, transform.rotation);
				LevelManager.coinsPool.Add(coin);
				break;

		}
	}
}
