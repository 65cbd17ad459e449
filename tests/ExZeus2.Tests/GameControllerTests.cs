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
		string data = Path.Combine(Path.GetTempPath(), "exzeus2-gc-" + Path.GetRandomFileName());
		Directory.CreateDirectory(data);
		Engine.DataPath = data;
		Engine.SceneLoader = Player.BuildScene;
		Engine.LoadScene(1);

		List<GameController.PHASE_GAME> seen = new List<GameController.PHASE_GAME>();
		for (int f = 0; f < 600 && GameController.PhaseGame != GameController.PHASE_GAME.PHASE_boot_net; f++)
		{
			Engine.Frame();
			if (seen.Count == 0 || seen[seen.Count - 1] != GameController.PhaseGame) seen.Add(GameController.PhaseGame);
		}

		Assert.Equal(new[] { GameController.PHASE_GAME.PHASE_logo, GameController.PHASE_GAME.PHASE_logo_nvidia,
			GameController.PHASE_GAME.PHASE_shader, GameController.PHASE_GAME.PHASE_boot_net }, seen);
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

		Assert.Same(rifle, GameController.GetChild(root, "Rifle"));
		Assert.Null(GameController.GetChild(root, "Chest"));
	}

	[Fact]
	public void RunjoyReportsAHeldButtonOnce()
	{
		uint fire = (uint)GameController.JoyButton.JB_LBUTTON;
		GameController.JoyRebond = 0xFFFFFFFF;		// comme a l'entree d'un ecran
		TheJoyScript.JoyButton = fire;
		Assert.Equal(0u, GameController.runjoy());	// tenu depuis avant : ignore

		TheJoyScript.JoyButton = 0;
		Assert.Equal(0u, GameController.runjoy());
		TheJoyScript.JoyButton = fire;
		Assert.Equal(fire, GameController.runjoy());
		Assert.Equal(fire, GameController.Joy);
		Assert.Equal(0u, GameController.runjoy());	// toujours tenu
		TheJoyScript.JoyButton = fire | (uint)GameController.JoyButton.JB_UP;
		Assert.Equal((uint)GameController.JoyButton.JB_UP, GameController.runjoy());
	}
}
