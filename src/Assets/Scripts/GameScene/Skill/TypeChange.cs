/*
 * Turns up to num randomly picked pieces of type From into type To. Action collects the From
 * cells, picks distinct ones, lifts them over the screen mask and starts the hit particles.
 * AfterAnimation applies the change, runs RuleCheck on every occupied cell and finishes.
 */
using UnityEngine;

namespace GameScene.Skill{
	/*味方ピースを敵ピースにする*/
	public class TypeChange : SubSkill
    {
		/*敵味方ピース*/
		public GameScene.Manager.PieceManager.PieceType From;
		public GameScene.Manager.PieceManager.PieceType To;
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
				if(GameScene.Manager.PieceManager.PieceMap[i].Type == From){
					cas[casc] = i;
					casc++;
				}
			}
			// Clamping num to the number of candidates keeps the pick loop finite. With no
			// candidates, nothing is picked and no hits are sent.
			if(casc <= num){num = casc;}
			int j = 0;
			// Picks candidate slots by retrying random draws until each differs from all earlier
			// ones, with tmp recording the slots taken. For example, casc 5 and num 3 give 3
			// distinct cells out of the 5.
			while(j < num){
				rand = Random.Range(0, casc);
				if(!check(tmp,rand,j))	{continue;}
				xs[j] = cas[rand];
				tmp[j] = rand;
				j++;
			}
			// x keeps the clamped count, because AfterAnimation changes only the first x entries
			// of xs.
			x = num;
			SkillAnimationmanager.GetComponent<ScreenMaskManager>().PieceUp(xs,num);
			SkillAnimationmanager.GetComponent<ParticleManager>().PiecesHit(xs,num,this);
		}

		private bool check(int[] array,int num,int i){
			for(int j = 0;j < i;j++){
				if(num == array[j])	{return false;}
			}
			return true;
		}

		/* タイプ変更 */
		public override void AfterAnimation()
		{			
			SkillAnimationmanager.GetComponent<ScreenMaskManager>().PieceDown();
			for(int i = 0;i < x;i++){
				GameScene.Manager.PieceManager.PieceMap[xs[i]].ChangeState(To);
			}
			for(int i = 0;i < 81;i++){
				if(GameScene.Manager.PieceManager.PieceMap[i] != null){
					GameScene.Manager.PieceManager.PieceMap[i].RuleCheck();
				}
			}
			FinishSkill();
		}

		public override void FinishSkill() {
			SkillAnimationmanager.GetComponent<ParticleManager>().AllParticleDelete();
			GameScene.Manager.GameManager.SetState(GameScene.Manager.GameState.Playing);
			SkillAnimationmanager.GetComponent<ScreenMaskManager>().disappear();
		}
	}
}
