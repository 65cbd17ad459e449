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
		// A pair of taps every 20 frames from 350 to 1490, the second 10 frames after the first.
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

		// Progression is read after 900 frames and must still grow over the next 600.
		for (int f = 0; f < 900; f++) Player.Frame();
		int progression = GameController.Heros_Progression;
		for (int f = 0; f < 600; f++) Player.Frame();
		Player.Stop();
		Assert.Equal(GameController.PHASE_GAME.PHASE_game, GameController.PhaseGame);
		Assert.True(GameController.Heros_Progression > progression);
	}

	[Fact]
	public void TheCalibrationPagesPoseIsKeptAtTheNextStart()
	{
		// du titre aux tutoriels, puis la page de calibration : "calibrer" la tablette tenue a (0.4, -0.6, -0.69), puis sortir
		List<string> script = new List<string> { "1 tilt 0.4 -0.6 -0.69", "1100 touch 175 700", "1300 touch 1100 700", "1310 touch 1100 700" };
		for (int f = 350; f < 1020; f += 20)
		{
			script.Add(f + " touch 940 600");
			script.Add((f + 10) + " touch 640 560");
		}
		string data = Path.Combine(Path.GetTempPath(), "exzeus2-calib-" + Path.GetRandomFileName());
		Player.Output = TextWriter.Null;
		Player.Start(data, script);
		for (int f = 0; f < 1400; f++) Player.Frame();
		Assert.Equal(GameController.PHASE_GAME.PHASE_title, GameController.PhaseGame);

		// relance sur le meme dossier : cette pose se lit comme la pose de repos
		Player.Start(data, new[] { "1 tilt 0.4 -0.6 -0.69" });
		for (int f = 0; f < 10; f++) Player.Frame();
		// The stored pose reads as rest: direction (-1, 0, 0) within 0.01.
		Assert.True((TheJoyScript.LastDirAcc - new UnityEngine.Vector3(-1f, 0f, 0f)).magnitude < 0.01f);
	}
}
