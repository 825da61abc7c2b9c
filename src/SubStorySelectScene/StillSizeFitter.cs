/*
 * Sets the grid cell size once at Start so that three columns and two rows fill the view. For
 * example, a width of 960 with spacing.x 10 and side padding of 20 each gives (960-60)/3 = 300.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SubStorySelectScene {
	public class StillSizeFitter : MonoBehaviour {
		GridLayoutGroup mGridLayoutGroup;
		[SerializeField]
		RectTransform mViewRectTransform;
		void Start () {
			mGridLayoutGroup = GetComponent<GridLayoutGroup> ();
			mGridLayoutGroup.cellSize = new Vector2 ( ( mViewRectTransform.rect.width - ( mGridLayoutGroup.spacing.x * 2 + mGridLayoutGroup.padding.left + mGridLayoutGroup.padding.right ) ) / 3, ( mViewRectTransform.rect.height - (mGridLayoutGroup.padding.top + mGridLayoutGroup.spacing.y * 2)) / 2);
			Debug.Log ( mGridLayoutGroup.cellSize, this );
		}
	}
}
