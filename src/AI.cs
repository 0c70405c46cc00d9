/*
 * Drives the player by itself for a set number of moves. Activate adds moves, shows the rocket
 * indicator and starts the trail. While the game is already in the AI state and the player can
 * move, each Update makes one move toward a main-path platform with a higher id, and it jumps
 * where it can. When the count reaches zero, play returns to Ongoing.
 */
using UnityEngine;
using System.Linq;

public class AI : MonoBehaviour {
	
	public Player player;
	public int moveCount;

	void Awake () {
		player = GetComponent<Player> ();
		moveCount = 0;
	}

	public void Update () {
		if (moveCount > 0 && player.canMove && GameManager.instance.gameState == GameStates.AI) {
			GameManager.instance.gameState = GameStates.AI;
			player.moveCacheList.Clear ();
			DecideAndMove ();
		}		
	}

	private void DecideAndMove () {
		// A jump target is exactly two cells ahead or two cells sideways, so from order (3,0,4)
		// the cells (3,0,6), (1,0,4) and (5,0,4) qualify, and the highest id wins.
		var bestPlatform = PathManager.instance.platformList.Where (x => x.line.isMainPath && x.id > player.currentId && 
			((player.currentOrder.z + 2 == x.order.z && player.currentOrder.x == x.order.x) || 
			(System.Math.Abs(player.currentOrder.x - x.order.x) == 2 && player.currentOrder.z == x.order.z))).OrderByDescending(x => x.id).FirstOrDefault();

		if (bestPlatform != null) {
			player.isJumpActivated = true;
			player.Move (player.currentOrder.GetDirection (bestPlatform.order));
		} 
		else {
			var nextPlatform = PathManager.instance.platformList.Where (x => x.line.isMainPath && x.id > player.currentId).FirstOrDefault();
			player.Move (player.currentOrder.GetDirection (nextPlatform.order));
		}
		moveCount--;
		UiManager.instance.UpdateRocketIndicator (moveCount);

		if (moveCount == 0) {			
			GameManager.instance.gameState = GameStates.Ongoing;
            player.trail.Stop();

        }
	}

	public void Activate (int moveCount) {
		this.moveCount += moveCount;
        UiManager.instance.ShowRocketIndicator();
        player.trail.Play();
	}
}
