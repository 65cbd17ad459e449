/*
 * Plays a logo movie full screen, then asks for the exit fade once accumulated frame time passes
 * 1; free_logo does nothing.
 */
using UnityEngine;


public static class HyperLogoScript
{

    static float logot;

    public static void init_logo(string logoMovieFile)
    {

        GameController.InitPhaseGameDone = true;
        GameController.VblCounter_Display = 0;
        logot = 0.0f;
        MaterialManager.ResetMaterialManager();

        Handheld.PlayFullScreenMovie(logoMovieFile, Color.black, FullScreenMovieControlMode.Hidden);
    }

    public static void update_logo()
    {
        logot += GameController.DeltaTimeFloat;
        if (logot > 1.0f)
        {
            // The WantExit check stops the fade from restarting on later frames.
            if (GameController.WantExit == false)
            {
                GameController.WantExit = true;
                GameController.SpeedFade = 1;
            }
        }
    }

    public static void free_logo()
    {

    }
}
