/*
 * Lays coinsNumber coins in an arch centred on this object. The first half climbs along z and the
 * second half falls back to the base height. Coins come from LevelManager.coinsPool, with new ones
 * instantiated when no pooled coin is free. The arch length grows with the square of
 * LevelManager.gameSpeed.
 */
using UnityEngine;

public class CoinGenerator : MonoBehaviour {

	public int coinsNumber;

	void Start () {

		// Example: with gameSpeed 1 the length is 36 × 1.2 = 43.2. With coinsNumber 10 this gives
		// zSpace 4.8 and ySpace 9 / (5 − 1) = 2.25, so the peak is 9 units up.
		float zLenght = 36 * LevelManager.gameSpeed * LevelManager.gameSpeed * 1.2f;
		float zSpace = zLenght / (coinsNumber - 1);
		float ySpace = 9f / ((coinsNumber / 2) - 1);

		// coinsNumber / 2 is integer division, so an odd count places one coin fewer.
		for (int i = 0; i < coinsNumber / 2; i++) {
			// Each i places at most one coin: the first inactive pooled coin, or a new instance
			// appended to the pool when the last entry is reached and every coin is active. An
			// empty pool places nothing.
			for(int j = 0; j < LevelManager.coinsPool.Count; j++)
				if(LevelManager.coinsPool[j].activeInHierarchy == false){
				LevelManager.coinsPool[j].transform.position = new Vector3(this.transform.position.x, this.transform.position.y + i * ySpace , this.transform.position.z - zLenght / 2 + i * zSpace);
				LevelManager.coinsPool[j].SetActive(true);
				break;

				} else if(j == LevelManager.coinsPool.Count - 1){
				GameObject coin = (GameObject) Instantiate(LevelManager.levelManager.coinObject, new Vector3(this.transform.position.x, this.transform.position.y + i * ySpace , this.transform.position.z - zLenght / 2 + i * zSpace), transform.rotation);
				LevelManager.coinsPool.Add(coin);
				break;
				}
		}
		for (int i = 0; i < coinsNumber / 2; i++){
			for (int j = 0; j < LevelManager.coinsPool.Count; j++)
				if(LevelManager.coinsPool[j].activeInHierarchy == false){
					// Heights run back down from the peak (i = 0 gives (5 − 0 − 1) × 2.25 = 9). z
					// starts zSpace / 2 past centre, so in the example the peak coins sit at −2.4
					// and +2.4, one zSpace apart.
					LevelManager.coinsPool[j].transform.position = new Vector3(this.transform.position.x, this.transform.position.y + ((coinsNumber / 2 - i - 1)) * ySpace , this.transform.position.z + zSpace / 2 + i * zSpace);
					LevelManager.coinsPool[j].SetActive(true);
					break;
				} else if (j == LevelManager.coinsPool.Count - 1){
				GameObject coin = (GameObject) Instantiate(LevelManager.levelManager.coinObject, new Vector3(this.transform.position.x, this.transform.position.y + (coinsNumber/2 - i - 1) * ySpace , this.transform.position.z + zSpace / 2 + i * zSpace), transform.rotation);
				LevelManager.coinsPool.Add(coin);
				break;
				}
		}
	}
}
