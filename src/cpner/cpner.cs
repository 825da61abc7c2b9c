// cpner の名前空間 (IconAnimation が using する。今は中身なし)
namespace cpner
{
}
