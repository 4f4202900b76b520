using TabTale;

namespace ZenmeNia
{
	/// <summary>
	/// The app-wide record kept across sessions: play time in seconds, session count, the funnel's
	/// scene count and whether the first-time flow is over. Every setter saves at once.
	/// </summary>
	public class TallenorGlobalRecordModel : StateModel<TallenorGlobalRecordModel.RecordData>
	{
		public class RecordData
		{
			public int gameDuration;
			public int sessionNumber;
			public int funnelSceneCount;
			public bool firstTimeFlowOver;
		}

		public int GameDuration
		{
			get { return _data.gameDuration; }
			set { _data.gameDuration = value; Save(); }
		}

		public int SessionNumber
		{
			get { return _data.sessionNumber; }
			set { _data.sessionNumber = value; Save(); }
		}

		public int FunnelSceneCount
		{
			get { return _data.funnelSceneCount; }
			set { _data.funnelSceneCount = value; Save(); }
		}

		public bool FirstTimeFlowOver
		{
			get { return _data.firstTimeFlowOver; }
			set { _data.firstTimeFlowOver = value; Save(); }
		}
	}
}
