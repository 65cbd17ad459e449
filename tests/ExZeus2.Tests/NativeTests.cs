/*
 * Exercises native-backed services: the world highscore table kept by NetScript, the level path
 * map, and the loader that copies the data file while a pong game runs. Boot runs frames until the
 * network screen; Download and Submit each start a NetScript operation, and RunNet pumps it until
 * the game asks to exit. The highscore test boots twice on one data folder so the second download
 * reads what the first run stored.
 */
using System.IO;
using System.Text;
using Xunit;

public class NativeTests
{
	// le jeu demarre jusqu'a l'ecran reseau : le plug-in garde sa table mondiale dans ce dossier
	static void Boot(string data)
	{
		Player.Output = TextWriter.Null;
		Player.Start(data, null);
		// At most 600 frames; the assert below fails the test if the network screen was not
		// reached.
		for (int f = 0; f < 600 && GameController.PhaseGame != GameController.PHASE_GAME.PHASE_boot_net; f++) Player.Frame();
		Assert.Equal(GameController.PHASE_GAME.PHASE_boot_net, GameController.PhaseGame);
	}

	static void RunNet()
	{
		for (int i = 0; i < 600 && !GameController.WantExit; i++) NetScript.update_net();
		Assert.True(GameController.WantExit);
		// WantExit is cleared after free_net so the next RunNet waits for its own operation.
		NetScript.free_net();
		GameController.WantExit = false;
	}

	static void Download()
	{
		// With LocalPlay off the network path is taken rather than skipped.
		GameController.DataOption.LocalPlay = false;
		NetScript.WeHaveSynced = false;
		NetScript.init_net_net();
		RunNet();
		Assert.True(NetScript.WeHaveSynced);
	}

	static void Submit(int score)
	{
		NameScript.HeroMadeScore = true;
		// Slot 99, the last one, holds the hero's entry before ranking moves it.
		NameScript.HeroMadeThisPosition = 99;
		GameController.Heros_Score = score;
		Encoding.ASCII.GetBytes("MINOS ").CopyTo(GameController.DataHighscore[99].Name, 0);
		NetScript.init_score_net();
		RunNet();
	}

	[Fact]
	public void WorldTableIsDownloadedRankedAndKeptAcrossRuns()
	{
		string data = Path.Combine(Path.GetTempPath(), "exzeus2-net-" + Path.GetRandomFileName());
		Boot(data);
		// la table du serveur (format de NetScript) : 100000, 99000 ... 1000
		byte[] table = new byte[1600];
		for (int i = 0; i < 100; i++)
		{
			// Scores fill the first 800 bytes in 8-byte slots, names the next 800; i = 1 gives
			// 99000, which lands in DataHighscore[1].
			System.BitConverter.GetBytes((uint)((100 - i) * 1000)).CopyTo(table, i * 8);
			Encoding.ASCII.GetBytes("WORLD__").CopyTo(table, 800 + i * 8);
		}
		File.WriteAllBytes(Path.Combine(data, "world_highscores.bin"), table);
		Download();
		Assert.Equal(99000u, GameController.DataHighscore[1].Score);
		Assert.Equal("WORLD ", Encoding.ASCII.GetString(GameController.DataHighscore[1].Name));

		Submit(55500);
		Assert.Equal(45, NameScript.HeroMadeThisPosition);	// 56000 est 44e, 55000 est 45e
		Submit(500);
		// 500 is below every score in the table, so it does not rank.
		Assert.False(NameScript.HeroMadeScore);

		Boot(data);											// une autre partie : la table vient du fichier
		Download();
		Assert.Equal(100000u, GameController.DataHighscore[0].Score);
		Assert.Equal(55500u, GameController.DataHighscore[45].Score);
		Assert.Equal("MINOS ", Encoding.ASCII.GetString(GameController.DataHighscore[45].Name));
		// Inserting 55500 at 45 shifts the lower entries down one place, so 1000 drops out and
		// 2000 ends the table.
		Assert.Equal(2000u, GameController.DataHighscore[99].Score);
	}

	[Fact]
	public void LevelPathMapRunsFromStartToEnd()
	{
		byte[] buf = new byte[16384];
		NativeCalls.InitHeroEnergyFcn(0, ref buf);
		// The buffer filled by the native call is parsed here as the level path.
		LevelPathManager path = new LevelPathManager(buf, 1f);

		MovementPathData plane = new MovementPathData();
		path.CalculatePathPlaneAtPathPercentage(ref plane, 0.5f, 0);
		Assert.True(path.GetTotalPathLength() > 0f);
		Assert.Equal(0f, path.levelPath.pathPoints[0].pathPlane.distanceOnPath);
		Assert.Equal(0.5f, plane.pathPlane.percentage, 3);
		// At 0.5 the distance on the path is half the total length, checked to 0 decimal places.
		Assert.Equal(path.GetTotalPathLength() * 0.5f, plane.pathPlane.distanceOnPath, 0);
	}

	[Fact]
	public void TheLoaderPlaysPongWhileTheDataDownloadsThenLoadsTheGame()
	{
		// la copie du magasin (20 Ko) se telecharge un morceau par image ; le joueur tape en bas de l'ecran (y = 700) pendant ce temps
		string data = Path.Combine(Path.GetTempPath(), "exzeus2-obb-" + Path.GetRandomFileName());
		string obb = data + ".obb";
		byte[] bytes = new byte[20000];
		// A fixed seed gives the same 20000 bytes on every run.
		new System.Random(9).NextBytes(bytes);
		File.WriteAllBytes(obb, bytes);
		Player.Output = TextWriter.Null;
		Player.Start(data, new[] { "5 touch 100 700" }, obb);
		PongScript pong = UnityEngine.GameObject.Find("Loader").GetComponent<PongScript>();
		for (int f = 0; f < 10; f++) Player.Frame();
		// pongVariables is private, so the paddle is read by reflection; the tap at y = 700 moved
		// paddle 0 there.
		object pongVariables = typeof(PongScript).GetField("pongVariables", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(pong);
		Assert.Equal(700f, ((UnityEngine.Vector3[])pongVariables.GetType().GetField("paddlePosition").GetValue(pongVariables))[0].y, 0);
		Assert.Equal(GameController.PHASE_GAME.PHASE_boot, GameController.PhaseGame);	// toujours la scene 0

		for (int f = 0; f < 600 && GameController.PhaseGame == GameController.PHASE_GAME.PHASE_boot; f++) Player.Frame();
		Assert.Equal(GameController.PHASE_GAME.PHASE_logo, GameController.PhaseGame);
		// The copy in the data folder must match the source byte for byte.
		Assert.Equal(bytes, File.ReadAllBytes(Path.Combine(data, Path.GetFileName(obb))));
	}
}
