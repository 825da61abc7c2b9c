/*
 * Component holding an int-keyed ScenarioData dictionary that starts empty.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SubStorySelectScene {
	public class ScenariosData : MonoBehaviour {
		public Dictionary<int, ScenarioData> Scenarios_ = new Dictionary<int, ScenarioData>();
	}
}
