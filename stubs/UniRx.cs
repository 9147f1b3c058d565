// Stand-in for the UniRx library: src only imports the namespace, so it is declared empty.
namespace UniRx
{
}
