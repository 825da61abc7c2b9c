/*
 * Copies every StoryInfo field from origin into clone, overwriting all of clone's values.
 * StillFiles is an array reference, so afterward both objects share the same array. A null
 * argument throws a NullReferenceException.
 */
using UnityEngine;

namespace SubStorySelectScene {
	public class StoryInfoUtil : MonoBehaviour {

		public static void ValueCopy(StoryInfo clone, StoryInfo origin){
			clone.Id = origin.Id;
			clone.No = origin.No;
			clone.Type = origin.Type;
			clone.CostType = origin.CostType;
			clone.Cost = origin.Cost;
			clone.IsRead = origin.IsRead;
			clone.IsNew = origin.IsNew;
			clone.Intimacy = origin.Intimacy;
			clone.IsStill = origin.IsStill;
			clone.StillFiles = origin.StillFiles;
			clone.StartFile = origin.StartFile;
			clone.CostFileName = origin.CostFileName;
			clone.CostFileNameJpn = origin.CostFileNameJpn;
			clone.IsActive = origin.IsActive;
			clone.ShowFlag = origin.ShowFlag;
		}
	}
}
