/*
 * Holds one tutorial step, with its message chosen once from the Japanese or English text by the
 * system language. The three constructors make the three kinds of step: a required swipe
 * direction, a board layout with optional night mode, or text only. Fields that a kind does not
 * use stay NONE, null or false.
 */
using System.Collections.Generic;
using UnityEngine;

public class TutorialMessage {
	public string message;
	public GameMaster.DIRECT direct;
	public Dictionary<Vector2 , int> numberPoss;
	public bool night;

	public TutorialMessage(string message_jp, string message_en, GameMaster.DIRECT direct)
	{
		if (Application.systemLanguage == SystemLanguage.Japanese) {
			message = message_jp;
		} else {
			message = message_en;
		}
		this.direct = direct;
		numberPoss = null;
	}
	public TutorialMessage(string message_jp, string message_en, Dictionary<Vector2 , int> poss , bool night = false)
	{
		if (Application.systemLanguage == SystemLanguage.Japanese) {
			message = message_jp;
		} else {
			message = message_en;
		}
		direct = GameMaster.DIRECT.NONE;
		numberPoss = poss;
		this.night = night;
	}
	public TutorialMessage(string message_jp, string message_en)
	{
		if (Application.systemLanguage == SystemLanguage.Japanese) {
			message = message_jp;
		} else {
			message = message_en;
		}
		direct = GameMaster.DIRECT.NONE;
		numberPoss = null;
	}
}
