/*
 * Steps through the TutorialParam sections on top of the GameMaster board. Each section may reset
 * the cards, require one swipe direction shown by an animated finger, switch to night mode, and
 * show its message. Text-only sections advance on a click and swipe sections advance from TurnEnd.
 * After the last section the Tutorial key is stored and the next scene loads.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;


public class TutorialMaster : GameMaster
{

	private TutorialMessage[] tutorialParams;

	public Text tutorialMessageText;
	public Animator fingerAnim;

	/// <summary>
	/// Starts at -1 so that the first NextSection call shows section 0.
	/// </summary>
	private int nowSection = -1;

	protected override void Awake () {
		base.Awake ();
		tutorialParams = new TutorialParam ().tutorialParams;

	}

	protected override void Start () {
		base.Start ();

		isPlaying = false;
		NextSection ();
	}

	protected override void Update () {
		base.Update ();

		if (!isPlaying && Input.GetMouseButtonDown(0)) {
			NextSection ();
		}
	}

	protected override void TurnEnd()
	{
		base.TurnEnd ();
		isPlaying = false;
		NextSection ();
	}

	public void NextSection()
	{
		nowSection++;

		if (tutorialParams.Length <= nowSection) {
			PlayerPrefs.SetInt ("Tutorial", 1);
			GetComponent<LoadScene> ().Load ();
			return;
		}

		if (tutorialParams [nowSection].direct == DIRECT.NONE) {
			isPlaying = false;
			fingerAnim.gameObject.SetActive (false);
		} else {
			isPlaying = true;
			fingerAnim.gameObject.SetActive (true);
			fingerAnim.SetInteger ("direct" , (int)tutorialParams[nowSection].direct);
		}

		CreateNumbers ();

		if (tutorialParams [nowSection].night) {
			nightModeCount = 3;
			ChangeMode (MODE.NIGHT, true);
		}

		tutorialMessageText.text = tutorialParams [nowSection].message;
	}

	public override void Swip(Vector2 tapPos)
	{
		base.Swip (tapPos);

		// A swipe in any other direction is cancelled, so only the required move plays.
		if (tutorialParams [nowSection].direct != direct) {
			direct = DIRECT.NONE;
			isNumberMove = false;
		}
	}

	public void CreateNumbers()
	{
		if (tutorialParams [nowSection].numberPoss == null)
			return;

		Initialize ();

		foreach (KeyValuePair<Vector2, int> kvp in tutorialParams [nowSection].numberPoss) {
			// A negative x places the card in nextArea. Otherwise the sign of the value chooses
			// the side, so -2 at (2,2) makes an enemy with value 2 on that square.
			if (kvp.Key.x < 0) {
				CreatePlayer (kvp.Value, 0, nextArea , false);
				continue;
			}
			if (kvp.Value > 0) {
				CreatePlayer (kvp.Value, 0, GetSquare ((int)kvp.Key.x, (int)kvp.Key.y));
			} else {
				CreateEnemy (kvp.Value * -1, 0, GetSquare ((int)kvp.Key.x, (int)kvp.Key.y) );
			}
		}
	}

	/// <summary>
	/// Left empty so tutorial boards are not saved.
	/// </summary>
	public override void SaveData(bool overwrite = false)
	{
	}

}
