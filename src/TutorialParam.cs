/*
 * Builds the fixed tutorial script as an array of TutorialMessage steps, which TutorialMaster
 * plays in order. Each board step lays out cards and is followed by a swipe step, then by text
 * steps that explain the outcome. The fourth board step also switches on night mode. Every message
 * is resolved to one language when the array is built, so the language is fixed for the life of
 * the array.
 */
using System.Collections.Generic;
using UnityEngine;

public class TutorialParam {
	/// <summary>
	/// The index order is the play order; TutorialMaster's nowSection walks it from 0.
	/// </summary>
	public TutorialMessage[] tutorialParams;

	/// <summary>
	/// Each new TutorialParam builds a fresh array, so changing one instance's steps leaves other
	/// instances unchanged.
	/// </summary>
	public TutorialParam()
	{
		// In each layout, key (-1,-1) is the next card, the other keys are board squares, and a
		// value of -1 or -2 places an enemy. Keys in one dictionary must differ, because the
		// collection initializer calls Add and a repeated Vector2 throws an ArgumentException when
		// this constructor runs.
		tutorialParams =
			new TutorialMessage[] {
				new TutorialMessage (
					"チュートリアル" , 
					"Tutorial" ,
					new Dictionary<Vector2 , int> () {	// よみこみ
						{new Vector2(-1,-1),1},

						{new Vector2(1, 0) ,1}
						,{new Vector2(1, 1) ,1}
						,{new Vector2(1, 2) ,1}
						,{new Vector2(1, 3) ,1}
						
						,{new Vector2(3, 1) ,-1}
					}
				)
				,new TutorialMessage (
					"右にフリック" , 
					"Flick to the right" ,
					GameMaster.DIRECT.RIGHT
				)
				,new TutorialMessage (
					"フリックすると全てのカードが移動します" , 
					"Flick all the cards will move"
				)
				,new TutorialMessage (
					"隣り合う敵がいる場合、" , 
					"If there are adjacent enemies," ,
					new Dictionary<Vector2 , int> () {	// よみこみ
						{new Vector2(-1,-1),1}

						,{new Vector2(1, 2) ,1}
						,{new Vector2(2, 2) ,-1}
					}
				)
				,new TutorialMessage (
					"右にフリック" , 
					"Flick to the right" ,
					GameMaster.DIRECT.RIGHT
				)
				,new TutorialMessage (
					"敵を攻撃できます" , 
					"You can attack enemy"
				)
				,new TutorialMessage (
					"敵が自分よりレベルが高い場合" , 
					"When the enemy is higher in level than you," ,
					new Dictionary<Vector2 , int> () {	// よみこみ
						{new Vector2(-1,-1),1}

						,{new Vector2(1, 2) ,1}
						,{new Vector2(1, 1) ,1}
						,{new Vector2(2, 2) ,-2}
					}
				)
				,new TutorialMessage (
					"右にフリック" , 
					"Flick to the right" ,
					GameMaster.DIRECT.RIGHT
				)
				,new TutorialMessage (
					"自分よりレベルの高い敵は倒せません" , 
					"You can not defeat an enemy with a higher level than yourself"
				)
				,new TutorialMessage (
					"下にフリック" , 
					"Flick down" ,
					GameMaster.DIRECT.DOWN
				)
				,new TutorialMessage (
					"隣り合う同じレベルの味方がいる場合、レベルアップします" , 
					"Level up if there are side neighbors on the same level"
				)
				,new TutorialMessage (
					"右にフリック" , 
					"Flick to the right" ,
					GameMaster.DIRECT.RIGHT
				)
				,new TutorialMessage (
					"無事、敵を倒せました" , 
					"Could defeat the enemy"
				)
				,new TutorialMessage (
					"夜のターンは敵の攻撃ターン" , 
					"Night turn is the enemy attack turn" ,
					new Dictionary<Vector2 , int> () {	// よみこみ
						{new Vector2(-1,-1),1}

						,{new Vector2(2, 2) ,-1}
						,{new Vector2(3, 2) ,1}
						,{new Vector2(4, 2) ,1}
					},
					true
				)
				,new TutorialMessage (
					"右にフリック" , 
					"Flick to the right" ,
					GameMaster.DIRECT.RIGHT
				)
				,new TutorialMessage (
					"隣り合う敵がいる場合、味方が倒されてしまいます" , 
					"If there are neighboring enemies, your ally will be knocked down"
				)
				,new TutorialMessage (
					"また、夜のターン中の敵はレベルが上っているので注意してください" , 
					"Also, please note that the enemies during the night turn are upgraded"
				)
				,new TutorialMessage (
					"左にフリック" , 
					"Flick to the left" ,
					GameMaster.DIRECT.LEFT
				)
				,new TutorialMessage (
					"敵の進行方向の逆にいる味方は攻撃されません" , 
					"Ally's side opposite the enemy's direction of travel will not be attacked"
				)
				,new TutorialMessage (
					"また、夜のターン中、味方はレベルアップできません" , 
					"Also, during the night turn, the ally can not level up"
				)
				,new TutorialMessage (
					"以上でチュートリアルは終了です。\nそれでは早速やってみましょう" , 
					"That concludes the tutorial. \nWell then let's do it right away"
				)
			};
	}
}
