/*
 * Destroys up to num randomly picked pieces of the set Type, choosing distinct cells the same way
 * as picking for a type change. AfterEachAnimation lifts each piece over the mask as its hit
 * lands. AfterAnimation lowers them, destroys them all, calls DropPiece and finishes.
 */
using UnityEngine;

namespace GameScene.Skill{
	/*岩、ゴーストピース壊す*/
	public class TypeDelete : SubSkill
    {
		/*敵味方ピース*/
		public GameScene.Manager.PieceManager.PieceType Type;
		private int x;
		private int[] xs = new int[GameScene.Object.Grid.width * GameScene.Object.Grid.height];
				
		public override void Action(int num)
		{
			int[] tmp = new int[num];
			int rand;
			int[] cas = new int[GameScene.Object.Grid.width * GameScene.Object.Grid.height];
			int casc = 0;
			for(int i = 0;i < GameScene.Object.Grid.width * GameScene.Object.Grid.height;i++){
				if(GameScene.Manager.PieceManager.PieceMap[i] == null)	{continue;}
				if(GameScene.Manager.PieceManager.PieceMap[i].Type == Type){
					cas[casc] = i;
					casc++;
				}
			}
			// With 2 matching pieces and num 4, num becomes 2, so the distinct-pick loop can end.
			if(casc <= num){num = casc;}
			int j = 0;
			while(j < num){
				rand = Random.Range(0, casc);
				if(!check(tmp,rand,j))	{continue;}
				xs[j] = cas[rand];
				tmp[j] = rand;
				j++;
			}
			x = num;
			SkillAnimationmanager.GetComponent<ParticleManager>().PiecesHit(xs,num,this);
		}

	    /// <summary>
	    /// i is a position in xs, the i-th picked piece, not a board cell.
	    /// </summary>
	    public override void AfterEachAnimation(int i){
			SkillAnimationmanager.GetComponent<ScreenMaskManager>().PieceUp(xs[i]);
		}
		
		/* 岩・ゴーストピースを消す */
		public override void AfterAnimation()
		{			
			SkillAnimationmanager.GetComponent<ScreenMaskManager>().PieceDown();
			for(int i = 0;i < x;i++){
				GameScene.Manager.PieceManager.PieceMap[xs[i]].Destory(false,false);
			}
			// DropPiece is called once, after all the picked pieces are destroyed.
			GameScene.Manager.PieceManager.action.DropPiece(0.42f);
			FinishSkill();
		}

		private bool check(int[] array,int num,int i){
			for(int j = 0;j < i;j++){
				if(num == array[j])	{return false;}
			}
			return true;
		}

		public override void FinishSkill() {
			SkillAnimationmanager.GetComponent<ParticleManager>().AllParticleDelete();
			GameScene.Manager.GameManager.SetState(GameScene.Manager.GameState.Playing);
			SkillAnimationmanager.GetComponent<ScreenMaskManager>().disappear();
		}
	}
}
