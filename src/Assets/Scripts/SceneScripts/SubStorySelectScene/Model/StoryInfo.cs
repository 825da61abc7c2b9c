/*
 * Plain data record for one story entry. setVacant turns it into an inactive placeholder: Id, No
 * and Cost become -1, the flags become 0, and Type, CostType and ShowFlag become 1. The strings
 * and StillFiles are left as they were.
 */
using UnityEngine;

namespace SubStorySelectScene {
	public class StoryInfo {
		public bool IsActive = true;
		public int Id;
		public int No;
		public int Type;
		public int CostType;
		public int Cost;
		public int IsRead;
		public int IsNew;
		public int Intimacy;
		public int IsStill;
		public string[] StillFiles;
		public string StartFile;
		public int ShowFlag;
		public string CostFileName;
		public string CostFileNameJpn;
		public void setVacant () {
			IsActive = false;
			Id = -1;
			No = -1;
			Type = 1;
			CostType = 1;
			Cost = -1;
			IsRead = 0;
			IsNew = 0;
			Intimacy = 0;
			IsStill = 0;
			ShowFlag = 1;
		}
	}
}
