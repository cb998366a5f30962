/*
 * When a ground loop trigger is hit during a selected mission, clones a random obstacle sequence
 * at the next start point under the obstacles pool, then removes itself.
 */
using UnityEngine;

public class ObstacleRecreator : MonoBehaviour {
    private void OnTriggerEnter(Collider coll) {
        if (coll.tag == "GroundLoopCollider" && RunnerGameManager.missionSelected != 0) {
            // Create new obstacle
            int index = Random.Range(0, LevelManager.sequencesList.Count);
            GameObject sequence = Instantiate(LevelManager.sequencesList[index], LevelManager.sequencesStartVector, LevelManager.sequencesList[index].transform.rotation) as GameObject;
            sequence.transform.parent = LevelManager.levelManager.obstaclesPool.transform;

            // Advances the spawn point by one sequence length, so with sequenceSize 50 the next
            // clone lands 50 units further along z.
            LevelManager.sequencesStartVector += new Vector3(0, 0, LevelManager.sequenceSize);
            Destroy(gameObject);
        }
    }
}
