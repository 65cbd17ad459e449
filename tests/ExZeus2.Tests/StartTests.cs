using System.Collections.Generic;
using System.IO;
using Xunit;

public class StartTests
{
	[Fact]
	public void ThePlayerGoesFromTheTitleIntoLevel1()
	{
		// le joueur tape "local" sur l'ecran reseau, passe l'intro, choisit "nouvelle partie" au titre et la carte du niveau
		List<string> script = new List<string>();
		for (int f = 350; f < 1500; f += 20)
		{
			script.Add(f + " touch 940 600");
			script.Add((f + 10) + " touch 640 480");
		}
		string data = Path.Combine(Path.GetTempPath(), "exzeus2-start-" + Path.GetRandomFileName());
		Player.Output = TextWriter.Null;
		Player.Start(data, script);

		int frame = 0;
		while (frame < 3000 && GameController.PhaseGame != GameController.PHASE_GAME.PHASE_game) { Player.Frame(); frame++; }
		Assert.Equal(GameController.PHASE_GAME.PHASE_game, GameController.PhaseGame);
		Assert.Equal(10, GameController.J_Level);
		Assert.True(GameController.DataOption.LocalPlay);

		for (int f = 0; f < 900; f++) Player.Frame();
		int progression = GameController.Heros_Progression;
		for (int f = 0; f < 600; f++) Player.Frame();
		Player.Stop();
		Assert.Equal(GameController.PHASE_GAME.PHASE_game, GameController.PhaseGame);
		Assert.True(GameController.Heros_Progression > progression);
	}
}
