namespace Game
{
	/// <summary>
	/// Placeholder until Game/GameMapSceneManage.cs (the map scene, brought in by the map's issue)
	/// is in the build: GameMapData names the type for its mapSceneManager property, and the coin
	/// and experience views need GameMapData's unlock flag. Delete this file, and its line in
	/// Game.csproj, when GameMapSceneManage.cs is compiled.
	/// </summary>
	public class GameMapSceneManage : GameGenericSceneBase
	{
	}
}
