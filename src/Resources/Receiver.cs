/*
 * Runs endless enemy waves and air drops. After a 4 second delay it starts NextWave and AirDrop,
 * each of which restarts itself when done. NextWave runs only while SpawnEnemies is set: it grows
 * the wave size, then spawns that many enemies, alternating between two spawn spots. It skips
 * spawns while the NPC parent already holds maxEnemiesPerWave children, a count Update refreshes
 * each frame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
[System.Serializable]
public class Receiver : MonoBehaviour {
	private Transform spawnSpot01;
	private Transform spawnSpot02;
	private Transform middleSpawnPoint;
	
	public GameObject airDrop;
	private Transform nPC;
	public List<Enemy> spawnList = new List<Enemy>();
	public float EnemiesPerWave = 10;
	public float maxEnemiesPerWave = 80;
	public float enemyIncreasePerWave = 1.2f;

	public Transform cameraPivot;
	public int nPCs;
	public int wave;
	private bool spawnBool;

	
	
	void Start () {
		spawnSpot01 = transform.Find("Spawner").Find("SpawnSpot01");
		spawnSpot02 = transform.Find("Spawner").Find("SpawnSpot02");
		middleSpawnPoint = transform.Find("Spawner").Find("MiddleSpawnPoint");
		nPC = GameObject.Find("NPC").transform;
		StartCoroutine("startNum");

	}

	IEnumerator startNum() {
	yield return new WaitForSeconds(4);
 	StartCoroutine("NextWave");
 	StartCoroutine("AirDrop");
	}
	
	// Update is called once per frame
	void Update () {
		nPCs = nPC.childCount;
	}
	void SpawnEnemy (Vector3 pos) {
		var en = Random.Range(0, spawnList.Count);
		var ran = Random.Range(0, 100);
		// Picks a random entry and keeps it only if a roll of 0 to 99 is below its chance;
		// otherwise it retries by recursion. An entry with chance 30 passes about 30% of the time.
		if(ran < spawnList[en].chance){
			GameObject enemy = Instantiate(spawnList[en].prefab, pos, cameraPivot.rotation) as GameObject;
			enemy.transform.parent = nPC;	
		}else{
			SpawnEnemy(pos);
		}
    }
    public float airDropCooldown = 10;
    IEnumerator AirDrop (){
    	yield return new WaitForSeconds(airDropCooldown);
	    		// Integer Random.Range excludes the max, so random is 0 or 1 and each cycle spawns
	    		// at most one airDrop.
	    		var random = Random.Range(0, 2);
	    		var randomPos = Random.Range(200, 300);
	    		Vector3 position = middleSpawnPoint.position;
	    		for (var i = 0; i < random; i++)
				{
					Instantiate(airDrop, position + new Vector3(randomPos*i, 0, 0), middleSpawnPoint.rotation);
				yield return new WaitForSeconds(.5f);
				}
    	StartCoroutine("AirDrop");
    }
	IEnumerator NextWave (){
	if(SpawnEnemies == true){
	// With the defaults, 10 * 1.2 gives 12 enemies for the first wave, then 14, then 17, rounding
	// each time.
	EnemiesPerWave = Mathf.Round(EnemiesPerWave * enemyIncreasePerWave);
	wave++;
	for (var i = 0; i < EnemiesPerWave; i++){
			// Slots skipped at the cap are not retried, so a crowded field makes the wave smaller.
			if(nPCs < maxEnemiesPerWave){
			spawnEnemies();
			yield return new WaitForSeconds(.1f);
			}
		}
		}	    		
    	yield return new WaitForSeconds(10);
	StartCoroutine("NextWave");
	}
	
	void spawnEnemies () {
		if(spawnBool == false){
    	SpawnEnemy(spawnSpot01.position);
		}else{
		SpawnEnemy(spawnSpot02.position);
		}
    	// Flipping spawnBool alternates the two spawn spots on each call.
    	spawnBool = !spawnBool;
	}
	
	
	public bool SpawnEnemies;
}
