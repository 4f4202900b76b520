using strange.extensions.injector.impl;

namespace ZenmeNia
{
	/// <summary>
	/// A scene's own signals and data, set up when the scene is entered and cleared when it is left.
	/// Data bound here is injected into the scene's views for as long as the scene runs.
	/// </summary>
	public class TallenorSceneModuleBase
	{
		public void Enter()
		{
			InitSignals();
			InitDatas();
		}

		public void Leave()
		{
			CleanSignals();
			CleanDatas();
		}

		protected virtual void InitSignals()
		{
		}

		protected virtual void CleanSignals()
		{
		}

		protected virtual void InitDatas()
		{
		}

		protected virtual void CleanDatas()
		{
		}

		protected void Bind<T>()
		{
			InjectionBinder.Instance.Bind<T>();
		}

		protected void Unbind<T>()
		{
			InjectionBinder.Instance.Unbind<T>();
		}
	}
}
