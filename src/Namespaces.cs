// Namespaces imported by src that hold no type of the game.
namespace DALTETEC.Cloud
{
}

namespace DALTETEC.Graphics
{
}

namespace DALTETEC.Shop
{
}

namespace DALTETECApp
{
}

namespace TorroVex.Graphics
{
}

namespace TorroVex.ContentAngels
{
}
