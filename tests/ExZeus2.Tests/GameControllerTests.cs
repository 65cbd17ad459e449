/*
 * Checks GameController against the stub Engine and Player: the boot runs its phases after scene 1
 * loads, a checkpoint written by GameToSave comes back through SaveToGame over changed values,
 * GetChild searches below direct children, and held input in the shop buys only once. All the
 * tests share GameController's static state. The boot test resets Engine and points it at a fresh
 * data folder before loading the scene.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class GameControllerTests
{
	[Fact]
	public void BootRunsThePhasesFromLogoToTheNetScreen()
	{
		Engine.Reset();
		// A random folder name under the temp path keeps this run's data apart from other runs.
		string data = Path.Combine(Path.GetTempPath(), "exzeus2-gc-" + Path.GetRandomFileName());
		Directory.CreateDirectory(data);
		Engine.DataPath = data;
		Engine.SceneLoader = Player.BuildScene;
		Engine.LoadScene(1);

		List<GameController.PHASE_GAME> seen = new List<GameController.PHASE_GAME>();
		// The 600-frame cap makes a stalled boot fail the assertion instead of looping forever.
		for (int f = 0; f < 600 && GameController.PhaseGame != GameController.PHASE_GAME.PHASE_boot_net; f++)
		{
			Engine.Frame();
			// A phase is added only when it differs from the last one, so seen lists each phase
			// once, in order.
			if (seen.Count == 0 || seen[seen.Count - 1] != GameController.PhaseGame) seen.Add(GameController.PhaseGame);
		}

		Assert.Equal(new[] { GameController.PHASE_GAME.PHASE_logo, GameController.PHASE_GAME.PHASE_logo_nvidia,
			GameController.PHASE_GAME.PHASE_shader, GameController.PHASE_GAME.PHASE_boot_net }, seen);
		// GameController.TheCamera must be the object tagged MainCamera that BuildScene creates
		// for scene 1.
		Assert.Same(GameObject.FindWithTag("MainCamera"), GameController.TheCamera);
	}

	[Fact]
	public void CheckpointSavedThenRestoredGivesBackTheGame()
	{
		GameController.DataOption = new GameController.Option_s();
		GameController.DataOption.DifficultyLevel = 2;
		GameController.J_Level = 30;
		GameController.Heros_Score = 12345;
		GameController.Heros_Gold = 77;
		GameController.Heros_Energy = 90;
		GameController.Heros_Energy_nb = 195;
		GameController.Heros_Skin_Weapon = 2;
		GameController.Heros_Super_Weapon[1] = 4;
		GameController.NmiPresentation[5] = true;
		GameController.GameToSave(false);

		// Each saved value is overwritten with a different one, so each assertion can pass only if
		// SaveToGame restored it.
		GameController.DataOption.DifficultyLevel = 0;
		GameController.J_Level = 10;
		GameController.Heros_Score = 0;
		GameController.Heros_Gold = 0;
		GameController.Heros_Energy = 0;
		GameController.Heros_Energy_nb = 160;
		GameController.Heros_Skin_Weapon = 0;
		GameController.Heros_Super_Weapon[1] = 0;
		GameController.NmiPresentation[5] = false;
		GameController.SaveToGame();

		Assert.True(GameController.DataOption.AutoSaveChanged);		// ecrit plus tard, hors du jeu
		Assert.Equal(30, GameController.J_Level);
		Assert.Equal(2, GameController.DataOption.DifficultyLevel);
		Assert.Equal(12345, GameController.Heros_Score);
		Assert.Equal(77, GameController.Heros_Gold);
		Assert.Equal(90, GameController.Heros_Energy);
		Assert.Equal(195, GameController.Heros_Energy_nb);
		Assert.Equal(2, GameController.Heros_Skin_Weapon);
		Assert.Equal(4, GameController.Heros_Super_Weapon[1]);
		Assert.True(GameController.NmiPresentation[5]);
	}

	[Fact]
	public void GetChildFindsAChildDeepInTheHierarchy()
	{
		GameObject root = new GameObject("Robot");
		GameObject arm = new GameObject("Arm");
		GameObject hand = new GameObject("Hand");
		GameObject rifle = new GameObject("Rifle");
		arm.transform.parent = root.transform;
		hand.transform.parent = arm.transform;
		rifle.transform.parent = hand.transform;

		// Rifle is three levels below root, so a search of direct children alone would not find
		// it.
		Assert.Same(rifle, GameController.GetChild(root, "Rifle"));
		Assert.Null(GameController.GetChild(root, "Chest"));
	}

	[Fact]
	public void DownHeldInTheShopMovesOneLineAndSpaceOrATouchHeldBuysOneItem()
	{
		// une partie sauvee au dernier point de reprise avant Orbis, avec 100 pieces d'or ; espace quitte les stats
		string data = Reprise.Save(10, 42, 940);
		GameController.Heros_Gold = 100;
		GameController.GameToSave(true);
		Reprise.Continue(data);
		Reprise.RunUntil(() => GameController.PhaseGame == GameController.PHASE_GAME.PHASE_shop, 9000, KeyCode.B, KeyCode.Space);

		// bas tenu 10 frames : une ligne, les verrous (10 pieces) ; espace tenu 60 frames : un achat
		for (int f = 0; f < 120; f++)
		{
			Engine.SetKey(KeyCode.DownArrow, f >= 20 && f < 30);
			Engine.SetKey(KeyCode.Space, f >= 60);
			Player.Frame();
		}
		Assert.Equal(90, GameController.Heros_Gold);

		// puis un doigt tenu 150 frames sur le bouton d'achat : un achat de plus
		Engine.SetKey(KeyCode.Space, false);
		for (int f = 0; f < 150; f++)
		{
			// Screen.height minus 360 converts the game's top-left coordinate to Unity's
			// bottom-left one. The phase stays Stationary on every frame.
			Engine.SetTouches(Engine.MakeTouch(0, new Vector2(840, Screen.height - 360), TouchPhase.Stationary));
			Engine.Frame();
		}
		// Player.Stop calls Application.Quit unless a quit was already requested.
		Player.Stop();
		Assert.Equal(80, GameController.Heros_Gold);
	}
}
