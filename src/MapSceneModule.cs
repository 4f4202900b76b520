using ZenmeNia;
using Game;

/// <summary>
/// The map's module: while the map is entered its shop table and shared map state (GameMapData)
/// are bound, so the map's views inject one instance; a new one is built on each entry.
/// </summary>
public class MapSceneModule : TallenorSceneModuleBase
{
	protected override void InitDatas()
	{
		base.InitDatas();
		Bind<GameMapData>();
	}

	protected override void CleanDatas()
	{
		Unbind<GameMapData>();
		base.CleanDatas();
	}
}
