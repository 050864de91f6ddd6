/*
 * Scores a hit when a Bullet-tagged collider enters this trigger: spawns Bumd, destroys both
 * objects and adds 2 points for Move or 1 for Static.
 */
using UnityEngine;

public class Obstacle : MonoBehaviour {
	public ObstaclesType type;
	public GameObject Bumd;
	private int score;
	void OnTriggerEnter(Collider co)
	{
		if( co.CompareTag("Bullet"))
		{
			Instantiate(Bumd,transform.position,Quaternion.identity);
			// 当撞击后，障碍物和子弹都消失
			Destroy(gameObject);
			Destroy(co.gameObject);
			// Destroy takes effect at the end of the frame, so the scoring below still runs.
			switch (type) 
			{
			case ObstaclesType.Move:
				score = 2;
				RifleController.instance.SetCurrectObstacleMove(null);
				break;
			case ObstaclesType.Static:
				score = 1;
				break;

			}
			RifleController.instance.Score += score;
		}
	}
}
