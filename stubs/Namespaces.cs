// 制作者のサポートライブラリ (Dd_LIB) の代わり: using だけで名前の出る名前空間の空宣言。
// (Dd_LIB.System_Music は DdMusic を置く別ファイルにある)
namespace Dd_LIB.System_GameTask
{
}
namespace Dd_LIB.System_Scene_2D
{
}
namespace Dd_LIB.MATH
{
}
namespace Dd_LIB.INPUT
{
}
namespace Dd_LIB.GRP3D
{
}
