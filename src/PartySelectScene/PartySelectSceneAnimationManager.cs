/*
 * Swaps between the party select, card list and detail screens by fading each screen's root and
 * sliding its child elements. Each list transition runs a disappear step for the outgoing screen
 * and an appear step for the incoming one. The two steps slide each element in opposite
 * directions, so a round trip returns elements to their starting positions. Detail transitions
 * instead raise a full-screen Mask and lower it again while the detail menu fades. Every
 * transition also sets CardListManager.isView, which is 1 only when the card list is the screen
 * being shown.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using LoadAsset;

namespace PartySelectScene{
	public class PartySelectSceneAnimationManager : MonoBehaviour {
		[Header("一番上の親")]
		public PartySelectFadeAnimationManager PartyFormation;					
		public PartySelectFadeAnimationManager PossetionMember;					
		public PartySelectFadeAnimationManager DetailMenu;						
		[Header("子オブジェクト")]
		public GameObject PossessionTitle;
		public GameObject PossessionText;
		public GameObject PossessionCard;
		public GameObject PossessionButton;
		public GameObject PossessionButton2;
		public GameObject Possessions;
		public GameObject PartyBar;
		public GameObject PartyTitle;
		public GameObject PartyMember;
		public GameObject PartyRightArrow;
		public GameObject PartyLeftArrow;
		public GameObject Parties;
		public GameObject Detail;
		public GameObject Cardlist;
		public GameObject PartySelect;
		public CardListViewManager CardListManager;
		
		[Header("画像関係")]
		public Image PossessionTextImg;
		[Header("画像関係")]
		public Image PossessionTitleImg;
		public Image Mask;
		public Sprite[] PossessionTextSprite;
		public Sprite[] PossessionTitleSprite;
		
		public PartyViewManager view;
		public int FadeOutAnimationStop;
		private int To,From;
		private int count;
		public int[] times;
		/// <summary>
		/// The mask starts fully transparent. The four card-list elements are shifted by their
		/// adjustdistance here, so their later slides start from that offset position.
		/// </summary>
		void Start () {
			Mask.color = new Color(1f, 1f, 1f, 0f);
			PossessionCard.GetComponent<PartySelectSceneSlideAnimationManger>().init();
            PossessionText.GetComponent<PartySelectSceneSlideAnimationManger>().init();
            PossessionButton.GetComponent<PartySelectSceneSlideAnimationManger>().init();
            PossessionButton2.GetComponent<PartySelectSceneSlideAnimationManger>().init();
		}
		
		void Update () {
			
		}
		
		/// <summary>
		/// i must be a valid index into both sprite arrays. Only the title image is resized to its
		/// sprite's native size.
		/// </summary>
		private void SetCardListSprite (int i){
			PossessionTextImg.sprite = PossessionTextSprite[i];
			PossessionTitleImg.sprite = PossessionTitleSprite[i];
			PossessionTitleImg.SetNativeSize();
		}
		
		/// <summary>
		/// i selects which text and title sprites the card list shows.
		/// </summary>
		public void PartySelectToCardList(int i){
			SetCardListSprite(i);
			PartySelectDisappear();
			CardListAppear();
			count = times[0];
			From = 0;
			To = 1;
			CardListManager.isView = 1;
		}
		public void CardListToPartySelect(){
			CardListDisappear();
			PartySelectAppear();
			count = times[1];
			From = 1;
			To = 0;
			CardListManager.isView = 0;
		}
		
		/// <summary>
		/// Each slide here runs opposite to the matching slide in PartySelectDisappear. A new
		/// transition overwrites any slide still in progress. For example, with time 10, an element
		/// stopped after 4 frames of SlideMinus then slides back 10 frames, ending 6 steps from
		/// where it began.
		/// </summary>
		private void PartySelectAppear(){
			PartyFormation.FadeIn(false);
			PartyBar.GetComponent<PartySelectSceneSlideAnimationManger>().SlideMinus();
			PartyRightArrow.GetComponent<PartySelectSceneSlideAnimationManger>().SlidePlus();
			PartyLeftArrow.GetComponent<PartySelectSceneSlideAnimationManger>().SlidePlus();
			PartyMember.GetComponent<PartySelectSceneSlideAnimationManger>().SlidePlus();
		}
		private void PartySelectDisappear(){
			PartyFormation.FadeOut(false);
			PartyBar.GetComponent<PartySelectSceneSlideAnimationManger>().SlidePlus();
			PartyRightArrow.GetComponent<PartySelectSceneSlideAnimationManger>().SlideMinus();
			PartyLeftArrow.GetComponent<PartySelectSceneSlideAnimationManger>().SlideMinus();
			PartyMember.GetComponent<PartySelectSceneSlideAnimationManger>().SlideMinus();
		}
		/// <summary>
		/// PossessionCard slides the opposite way to the text and buttons. CardListDisappear
		/// reverses each of these slides.
		/// </summary>
		private void CardListAppear(){
			PossetionMember.FadeIn(false);
			PossessionCard.GetComponent<PartySelectSceneSlideAnimationManger>().SlideMinus();
			PossessionText.GetComponent<PartySelectSceneSlideAnimationManger>().SlidePlus();
			PossessionButton.GetComponent<PartySelectSceneSlideAnimationManger>().SlidePlus();	
			PossessionButton2.GetComponent<PartySelectSceneSlideAnimationManger>().SlidePlus();	
		}
		private void CardListDisappear(){
			PossetionMember.FadeOut(false);
			PossessionCard.GetComponent<PartySelectSceneSlideAnimationManger>().SlidePlus();
			PossessionText.GetComponent<PartySelectSceneSlideAnimationManger>().SlideMinus();
			PossessionButton.GetComponent<PartySelectSceneSlideAnimationManger>().SlideMinus();	
			PossessionButton2.GetComponent<PartySelectSceneSlideAnimationManger>().SlideMinus();
			CardListManager.isView = 0;
		}
		/// <summary>
		/// The mask rises to full alpha over 0.3 s. onMaskFinish then lowers it, so the mask is
		/// visible for about 0.9 s in all while the detail menu fades.
		/// </summary>
		public void PartySelectToDetail(){
			Mask.DOFade(1f, 0.3f).OnComplete(onMaskFinish);
			DetailMenu.FadeIn(true);
			count = times[2];
			From = 2;
			To = 3;
			CardListManager.isView = 0;
		}
		public void DetailToPartySelect(){
			Mask.DOFade(1f, 0.3f).OnComplete(onMaskFinish);
			DetailMenu.FadeOut(true);
			count = times[3];
			From = 3;
			To = 2;
			CardListManager.isView = 0;
		}
		/// <summary>
		/// isView is 0 here and becomes 1 again in DetailToCardList, because the card list is the
		/// screen showing after that transition.
		/// </summary>
		public void CardListToDetail(){
			Mask.DOFade(1f, 0.3f).OnComplete(onMaskFinish);
			DetailMenu.FadeIn(true);
            count = times[4];
			From = 4;
			To = 3;
			CardListManager.isView = 0;
		}
		public void DetailToCardList(){
			Mask.DOFade(1f, 0.3f).OnComplete(onMaskFinish);
			DetailMenu.FadeOut(true);
			count = times[3];
			From = 3;
			To = 4;
			CardListManager.isView = 1;
		}
		
		private void PartyAppear(){
			PartyFormation.FadeIn(false);
		}
		private void PartyDisappear(){
			PartyFormation.FadeOut(false);
		}
		private void DetailAppear(){
			DetailMenu.FadeIn(false);
		}
		private void DetailDisappear(){
			DetailMenu.FadeOut(false);
		}
		private void CardAppear(){
			PossetionMember.FadeIn(false);
		}
		private void CardDisappear(){
			PossetionMember.FadeOut(false);
		}
		
		/// <summary>
		/// Runs when the first mask tween completes. The delay holds the mask at full alpha for 0.3
		/// s before the 0.3 s fade out.
		/// </summary>
		private void onMaskFinish(){
			Mask.DOFade(0f, 0.3f).SetDelay(0.3f);
		}
	}
}
