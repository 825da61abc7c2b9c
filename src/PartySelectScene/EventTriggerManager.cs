/*
 * Receives taps from the party view, the home character and the card list, and routes them. Taps
 * that change a character first tell ReplaceMenu what is being replaced (state 1 for a party slot,
 * 0 for the home character) and then open the card list; picking a card fills in the replacement
 * and opens the confirm window. Taps that show details assign the card and From on
 * DetailMenuManager and call its SetData. Party-side actions do nothing while ViewManager.Locked
 * is set.
 */
using UnityEngine;
using UnityEngine.UI;
using DataManager;

namespace PartySelectScene
{
    public class EventTriggerManager : MonoBehaviour
    {
        public PartySelectSceneAnimationManager AnimationManager;
        public Sprite[] ForCardListLevel;
        public SoundManager sound;
        public DetailMenuManager Detail;
        public PartyViewManager ViewManager;
        public CardListViewManager CardListManager;
        public PartySelectSceneManager Manager;
        public float PartyCardx;
        public float PartyCardy;
        public float CardListx;
        public float CardListy;
        public int hold;
        public ReplaceMenu ReplaceManager;
        public GameObject party;
        public GameObject cardlist;
        public GameObject cardlistview;
        public GameObject replacecheck;

        public void PartyCardChangeFor(int partynumber, int membernumber)//PartyAでleftを押した際にキャラ変更に移動
        {
            ReplaceManager.state = 1;
            ReplaceManager.PartyNumber = partynumber;
            ReplaceManager.MemberNumber = membernumber;

            // The slot's uuid is looked up in Manager's card data to get the Card being replaced.
            changefor(Manager.GetDataFromId(Manager.Party.PartyInfo[partynumber].member[membernumber].uuid));
        }

        public void HomeCharacterChangeFor(Card data) //ホームに設定中のキャラをタップした際にキャラ変更に移動
        {
            ReplaceManager.state = 0;
            changefor(data, true);
        }

        private void changefor(Card data, bool isHome = false)
        {
            // When locked, the tap is dropped entirely, with no sound and no change to
            // ReplaceManager.
            if (!ViewManager.Locked)
            {
                sound.effectsound(1);
                ReplaceManager.BeforeCharacter = data;

                if (isHome)
                {
                    // Uses the CardListViewManager on cardlistview rather than the CardListManager
                    // field.
                    cardlistview.GetComponent<CardListViewManager>().OpenListHome();
                }
                else
                {
                    cardlistview.GetComponent<CardListViewManager>().OpenSelect();
                }
            }
        }

        public void change(int num)//changeで適用
        {
            sound.effectsound(1);
            // num indexes Manager.CardList directly, and this path does not check Locked.
            ReplaceManager.AfterCharacter = Manager.CardList[num];
            ReplaceManager.OpenWindow();
            CardListManager.isView = 0;
        }

        public void OpenDetailFromParty(int partynumber, int membernumber)//open PartyviewCard
        {
            if (!ViewManager.Locked)
            {
                sound.effectsound(1);
                Detail.From = 0;
                AnimationManager.PartySelectToDetail();

                // Card is assigned after the transition starts but within the same call, before
                // SetData fills the panel.
                Detail.Card = Manager.GetDataFromId(Manager.Party.PartyInfo[partynumber].member[membernumber].uuid);
                Detail.SetData();
            }
        }

        public void OpenDetailFromCardList(int num)//openCardListCard
        {
            sound.effectsound(1);

            Detail.From = 1;
            AnimationManager.CardListToDetail();

            Detail.Card = Manager.CardList[num];
            Detail.SetData();
            CardListManager.isView = 0;
        }
    }
}
