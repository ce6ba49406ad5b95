using UnityEngine;

/// <summary>
/// The sprites of each level of a side's pieces; level n uses index n - 1, and the length is the top
/// level.
/// </summary>
public class PlayerContents : MonoBehaviour {

	public Sprite[] playerSprites;
	public Sprite[] enemySprites;

	public Sprite[] GetSprites(NumberController.PLAYER_SIDE side)
	{
		if (side == NumberController.PLAYER_SIDE.PLAYER) {
			return playerSprites;
		}
		return enemySprites;
	}
}
