/*
 * Turns comma-separated "key=value" pairs into a dictionary with trimmed keys and values; "x=-2,
 * time=2" gives x→"-2" and time→"2".
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class TableFactory : UnityEngine.MonoBehaviour {

	public static Dictionary<string,string> CreateFromString(string text) {

		Dictionary<string,string> reTable = new Dictionary<string,string>();

		var splitByComma =  text.Split(new char[]{','}, StringSplitOptions.RemoveEmptyEntries).ToList();

		splitByComma.Select(x=>x.Split(new char[]{'='}, StringSplitOptions.RemoveEmptyEntries)).ToList().ForEach(buf => {
			UnityEngine.Debug.Log("add...key:" + buf[0].Trim() + ", value:" + buf[1].Trim());
			// A repeated key throws from Dictionary.Add.
			reTable.Add(buf[0].Trim(), buf[1].Trim());
		});

		return reTable;
	}
}
