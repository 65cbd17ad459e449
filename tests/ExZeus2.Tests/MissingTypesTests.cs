using System.IO;
using UnityEngine;
using Xunit;

public class MissingTypesTests
{
	// le jeu demarre (scene 1) puis entre dans le niveau demande
	static void EnterLevel(int level)
	{
		Engine.Reset();
		string data = Path.Combine(Path.GetTempPath(), "exzeus2-types-" + Path.GetRandomFileName());
		Directory.CreateDirectory(data);
		Engine.DataPath = data;
		Engine.SceneLoader = Player.BuildScene;
		Engine.LoadScene(1);
		Engine.Frame();
		GameController.J_Level = level;
		GameController.PhaseGame = GameController.PHASE_GAME.PHASE_game;
		GameController.InitPhaseGameDone = false;
		Engine.Frame();
	}

	[Fact]
	public void Probe()
	{
		EnterLevel(10);
		Assert.Equal(GameController.PHASE_GAME.PHASE_game, GameController.PhaseGame);
		Assert.True(GameController.InitPhaseGameDone);
		for (int i = 0; i < 10; i++) Engine.Frame();
	}
}
