// SceneDataManager / MovieManager / Live2dController が using する名前空間 (型はまだない)
namespace Stores
{
}
