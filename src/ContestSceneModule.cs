/*
 * Binds ContestData when the scene module initializes its data and unbinds it before base cleanup,
 * leaving signal setup to the base class.
 */
using UnityEngine;
using ZenmeNia;
using Game;

public class ContestSceneModule : TallenorSceneModuleBase
{
    protected override void InitSignals()
    {
        base.InitSignals();
    }

    protected override void CleanSignals()
    {
        base.CleanSignals();
    }

    protected override void InitDatas()
    {
        base.InitDatas();
        Bind<ContestData>();
    }

    protected override void CleanDatas()
    {
        Unbind<ContestData>();
        base.CleanDatas();
    }
}
