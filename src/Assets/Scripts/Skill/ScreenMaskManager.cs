/*
 * Controls a three-part screen mask and the order in layer of pieces and gimmicks. The three
 * sprites share one colour. Fade steps their alpha every frame for a set number of frames, and a
 * fade started by FadeIn or FadeOut then calls that SubSkill's AfterAnimation. The Up and Down
 * methods change or reset the order in layer for pieces, move gimmicks or fix gimmicks, by single
 * cell, by list or across the whole board.
 */
using UnityEngine;
using GameScene.Object;
using GameScene.Manager;

namespace GameScene.Skill{
	public class ScreenMaskManager : Grid {
		
		public GameObject mask;
		public GameObject mask1;
		public GameObject mask2;
		
		private int count;
		private float alphachange;
		
		private SubSkill skill;
		
		
		void Update() {
			// Only mask's colour is read, so mask1 and mask2 take its RGB as well as the new
			// alpha; when count reaches 0 the stored skill's AfterAnimation runs.
			if(count>0){
				Color c = mask.GetComponent<SpriteRenderer>().color;
				c.a += alphachange;
				mask.GetComponent<SpriteRenderer>().color = c;
				mask1.GetComponent<SpriteRenderer>().color = c;
				mask2.GetComponent<SpriteRenderer>().color = c;
				count--;
				if(count==0){
					skill.AfterAnimation();
				}
			}
		}
		
		public void Fade(int spendtime, float maskalphachange){
			count = spendtime;
			alphachange = maskalphachange;
		}
		
		public void appear(){
			mask.SetActive(true);
			mask1.SetActive(true);
			mask2.SetActive(true);
		}
		
		public void disappear(){
			mask.SetActive(false);
			mask1.SetActive(false);
			mask2.SetActive(false);
		}
		
		public void FadeIn(SubSkill s){
			// 20 frames at +0.025 raise the alpha by 0.5, while FadeOut's 40 frames at -0.025
			// lower it by 1.0.
			Fade(20,0.025f);
			skill = s;
		}
		
		public void FadeOut(SubSkill s){
			Fade(40,-0.025f);
			skill = s;
		}
		
		public void init(){
			Color c = mask.GetComponent<SpriteRenderer>().color;
			c.a = 0.5f;
			mask.GetComponent<SpriteRenderer>().color = c;
			mask1.GetComponent<SpriteRenderer>().color = c;
			mask2.GetComponent<SpriteRenderer>().color = c;
		}
		
		public void PieceUp(int[] pieces, int num){
			for(int i=0;i<num; i++){
				PieceUp(pieces[i]);
			}
		}
		
		public void PieceUp(int piece){
			PieceManager.PieceMap[piece].ChangeOrderInLayer();
		}
		
		public void PieceDown(int[] pieces, int num){
			for(int i=0;i<num; i++){
				PieceDown(pieces[i]);
			}
		}
		
		public void PieceDown(){
			for(int i=0; i<width*height; i++){
				PieceDown(i);
			}
		}
		
		public void PieceDown(int piece){
			// Empty cells are skipped, which lets the whole-board sweep run over a board with
			// gaps.
			if(PieceManager.PieceMap[piece] != null){
				PieceManager.PieceMap[piece].ResetOrderInLayer();
			}
		}
		
		public void MoveGimmickUp(int[] pieces, int num){
			for(int i=0;i<num; i++){
				MoveGimmickUp(pieces[i]);
			}
		}
		
		public void MoveGimmickUp(int piece){
			GimmickManager.moveGimmicks[piece].ChangeOrderInLayer();
		}
		
		public void MoveGimmickDown(int[] pieces, int num){
			for(int i=0;i<num; i++){
				MoveGimmickDown(pieces[i]);
			}
		}
		public void MoveGimmickDown(){
			for(int i=0; i<width*height; i++){
				MoveGimmickDown(i);
			}
		}
		
		public void MoveGimmickDown(int piece){
			GimmickManager.moveGimmicks[piece].ResetOrderInLayer();
		}
		
		public void FixGimmickUp(int[] pieces, int num){
			for(int i=0;i<num; i++){
				FixGimmickUp(pieces[i]);
			}
		}
		
		public void FixGimmickUp(int piece){
			GimmickManager.fixGimmicks[piece].ChangeOrderInLayer();
		}
		
		public void FixGimmickDown(int[] pieces, int num){
			for(int i=0;i<num; i++){
				FixGimmickDown(pieces[i]);
			}
		}
		
		public void FixGimmickDown(){
			for(int i=0; i<width*height; i++){
				FixGimmickDown(i);
			}
		}
		
		public void FixGimmickDown(int piece){
			GimmickManager.fixGimmicks[piece].ResetOrderInLayer();
		}
		
		public void ToBlackImmediately(){
			
		}
		
		public void ToWhiteImmediately(){
			
		}
	}
}
