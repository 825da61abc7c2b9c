using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace PartySelectScene
{
	//カード一覧の一枚。タップで入れ替え、長押し (0.5秒) で詳細
	public class ButtonAttachedToCardList : MonoBehaviour
	{
		const float HOLD_TIME = 0.5f;

		EventTriggerManager Manager;
		int cardNumber;
		DataManager.Card card;

		bool tapStart;
		float tapTime;
		bool isDetail;
		Color dark = new Color(0.7843f, 0.7843f, 0.7843f, 1f);
		Color defaultcolor = new Color(1f, 1f, 1f, 1f);

		public DataManager.Card Card
		{
			get { return card; }
		}

		//一覧の何番目か、イベントの送り先、カード
		public void init(int num, EventTriggerManager manager, DataManager.Card card)
		{
			cardNumber = num;
			Manager = manager;
			this.card = card;
			EventTrigger eventTrigger = GetComponent<EventTrigger>();
			if (eventTrigger == null)
			{
				eventTrigger = gameObject.AddComponent<EventTrigger>();
			}
			eventTrigger.triggers.Clear();

			EventTrigger.Entry down = new EventTrigger.Entry();
			down.eventID = EventTriggerType.PointerDown;
			down.callback.AddListener((x) => { ForPointerDown(); });
			eventTrigger.triggers.Add(down);

			EventTrigger.Entry up = new EventTrigger.Entry();
			up.eventID = EventTriggerType.PointerUp;
			up.callback.AddListener((x) => { ForPointerUp(); });
			eventTrigger.triggers.Add(up);

			EventTrigger.Entry click = new EventTrigger.Entry();
			click.eventID = EventTriggerType.PointerClick;
			click.callback.AddListener((x) => { ForPointerClick(); });
			eventTrigger.triggers.Add(click);
		}

		void Update()
		{
			if (tapStart)
			{
				tapTime += Time.deltaTime;
				if (tapTime > HOLD_TIME)
				{
					Manager.OpenDetailFromCardList(cardNumber);
					GetComponent<Image>().color = defaultcolor;
					tapStart = false;
					isDetail = true;
					tapTime = 0;
				}
			}
		}

		public void ForPointerDown()
		{
			isDetail = false;
			tapStart = true;
			tapTime = 0;
			GetComponent<Image>().color = dark;
		}

		public void ForPointerUp()
		{
			tapStart = false;
			tapTime = 0;
			GetComponent<Image>().color = defaultcolor;
		}

		public void ForPointerClick()
		{
			tapStart = false;
			tapTime = 0;
			if (isDetail)
			{
				return;
			}
			GetComponent<Image>().color = defaultcolor;
			Manager.change(cardNumber);
		}
	}
}
