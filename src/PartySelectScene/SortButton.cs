/*
 * Forwards a click to the card list's sort handler with this button's num.
 */
using UnityEngine;

namespace PartySelectScene
{
	public class SortButton : MonoBehaviour {
		
		public int num;
		
		public CardListViewManager Manager;
		
		public void clicked () {
			Manager.ForSortButton(num);
		}
		
	}
}
