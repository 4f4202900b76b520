using ZenmeNia;
using Game;

/// <summary>
/// The bakery's module: each visit starts with a fresh GameBakeryCommonData, so the order (its
/// request icons, reward tier) and the record of decorations applied, which the price is summed
/// from, begin empty as the scene expects; the bakery's views and steps all read that instance.
/// </summary>
public class BakerySceneModule : TallenorSceneModuleBase
{
	protected override void InitDatas()
	{
		base.InitDatas();
		Bind<GameBakeryCommonData>();
	}
}
