/*
 * GachaData carries one chosen gacha's id, currency type, pull count and price from GachaButton to
 * GachaSelectWindow.
 */
using UnityEngine;

public class GachaData{
	public int gachaId;
	/// <summary>
	/// 1: Evi, 2:Crystal
	/// </summary>
	public int gachaType;
	public int frequency;
	public int price;

	public GachaData(int _id, int _type, int _freq, int _price){
		gachaId = _id;
		gachaType = _type;
		frequency = _freq;
		price = _price;
	}
}
