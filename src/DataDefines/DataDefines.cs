// データ定義の名前空間 (Tutorial_Map が using する。今は中身なし)
namespace DataDefines
{
}
