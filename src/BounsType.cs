/// <summary>ランキング報酬の種類 (サーバーの bonusType)</summary>
public enum BounsType
{
	card = 1,
	evi = 2,
	all = 3,
}
