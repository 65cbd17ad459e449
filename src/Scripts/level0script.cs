/*
 * Builds the level 0 scene in one call to init. It sets lighting, the shoot-them-up flag and the
 * time limit, and fills a path map through a native call. It then places the sky sphere,
 * starfield, junk, stargates, a cruiser, 32 asteroids and a fixed line of track segments. Last it
 * registers enemy pools chosen by the sublevel and sets the main light. All objects go through
 * GameController, so the order of inserts decides where each group's index fields point.
 */
using UnityEngine;

public static class level0script {

	public static void init( int sublevel ) {
		RenderSettings.ambientLight = GameController.OriginalAmbient;
		// Current and target intensity both get 0.5, so the two values match at the start.
		GameController.MainLightIntensity = GameController.MainLightIntensityTarget = 0.5f;
		GameController.Heros_Mode_ShootThemUp = true;
		// 4*60*1000 = 240000; level 1 uses 25*60*1000 instead.
		GameController.Heros_TimeLeft = 4*60*1000;
		// The native call fills this 4096-byte map for level id 0, and the path manager is built
		// from the result; level 1 uses 16384 bytes and id 1.
		byte[] pMap = new byte[ 4096 ];
		NativeCalls.InitHeroEnergyFcn( 0, ref pMap );
		GameController.pathManager = new LevelPathManager( pMap, 1 );

		GameController.SkySphere = (GameObject)GameObject.Instantiate( GameController.GCO.SkySphereLevel0Prefab, new Vector3(0, 0, 0), Quaternion.Euler( 0, 80, 0 ) );
		// The _BlendTex offset is read back from the new sky material so that its starting UV is
		// kept as it is.
		GameController.SkySphereUV = GameController.SkySphere.renderer.material.GetTextureOffset( "_BlendTex" );
		GameController.SkyColor = GameController.SkyColorDest = new Color( 0.7f, 0.7f, 0.7f, 1 );

		GameController.myStructManager.insert_starfield_streched( 40 );

		// i takes 10, 20, ..., 80, so junk is inserted at the eight fractions 0.1 to 0.8.
		for ( float i = 10; i < 90; i += 10 ) if ( i!=5 && i!=25 && i!=45 && i!=65 && i!=85 )
			GameController.InsertJunk( i/100 );

		// i takes 5, 25, 45, 65 and 85, so five stargates fall at 0.05 to 0.85, between the junk
		// fractions.
		for ( float i = 5; i < 90; i += 20 )
			GameController.InsertStargate( i/100 );

		// The slot returned for the cruiser is kept so it can be found again among the dynamic
		// objects.
		GameController.IndexCruiser = GameController.InsertDynamic( GameController.GCO.CruiserPrefab, Vector3.zero, Quaternion.identity, false );

		// Read before the loop, this marks where the 32 asteroid inserts begin.
		GameController.IndexAsteroid = GameController.NbDynamicObject;
		for ( int i = 0; i < 32; ++i ) {
			GameObject asteroid = null;
			// Integer Random.Range excludes its upper bound, so the pick is 0, 1 or 2.
			switch ( Random.Range( 0, 3 ) ) {
			case 0: asteroid = GameController.GCO.Asteroid1Prefab; break;
			case 1: asteroid = GameController.GCO.Asteroid2Prefab; break;
			case 2: asteroid = GameController.GCO.Asteroid3Prefab; break;
			case 3: asteroid = GameController.GCO.Asteroid4Prefab; break;
			}
			GameController.InsertDynamic( asteroid, Vector3.zero, Quaternion.identity, false );
		}

		// Segment prefabs are loaded by name from Resources rather than taken from
		// GameController.GCO.
		GameObject Segment01C1 = (GameObject)Resources.Load( "Segment01C1Prefab" );
		GameObject Segment01C3 = (GameObject)Resources.Load( "Segment01C3Prefab" );
		GameObject Segment04C3 = (GameObject)Resources.Load( "Segment04C3Prefab" );
		GameObject Segment05C3 = (GameObject)Resources.Load( "Segment05C3Prefab" );
		GameObject Segment05C4 = (GameObject)Resources.Load( "Segment05C4Prefab" );
		GameObject Segment05C5 = (GameObject)Resources.Load( "Segment05C5Prefab" );
		GameObject Segment06C5 = (GameObject)Resources.Load( "Segment06C5Prefab" );
		GameObject Segment08C4 = (GameObject)Resources.Load( "Segment08C4Prefab" );
		GameObject Segment12C4 = (GameObject)Resources.Load( "Segment12C4Prefab" );
		GameObject Segment15C1 = (GameObject)Resources.Load( "Segment15C1Prefab" );
		GameObject Segment15C7 = (GameObject)Resources.Load( "Segment15C7Prefab" );
		GameObject Segment19C1 = (GameObject)Resources.Load( "Segment19C1Prefab" );
		GameObject Segment19C3 = (GameObject)Resources.Load( "Segment19C3Prefab" );
		GameObject Segment19C4 = (GameObject)Resources.Load( "Segment19C4Prefab" );

		// Segments sit in one line at x 0 and y -400, with z rising from 1860 to 33970.
		// Segment12C4 is placed twice, at 12910 and 25320. The last argument is true here, but
		// false for the cruiser and the asteroids.
		GameController.InsertDynamic( Segment19C3, new Vector3( 0, -400,  1860 ), Quaternion.identity, true );
		GameController.InsertDynamic( Segment01C3, new Vector3( 0, -400,  3900 ), Quaternion.identity, true );
		GameController.InsertDynamic( Segment05C5, new Vector3( 0, -400,  5730 ), Quaternion.identity, true );
		GameController.InsertDynamic( Segment06C5, new Vector3( 0, -400,  7810 ), Quaternion.identity, true );
		GameController.InsertDynamic( Segment08C4, new Vector3( 0, -400, 10320 ), Quaternion.identity, true );
		GameController.InsertDynamic( Segment12C4, new Vector3( 0, -400, 12910 ), Quaternion.identity, true );
		GameController.InsertDynamic( Segment15C7, new Vector3( 0, -400, 15660 ), Quaternion.identity, true );
		GameController.InsertDynamic( Segment05C3, new Vector3( 0, -400, 19700 ), Quaternion.identity, true );
		GameController.InsertDynamic( Segment04C3, new Vector3( 0, -400, 21230 ), Quaternion.identity, true );
		GameController.InsertDynamic( Segment19C4, new Vector3( 0, -400, 22940 ), Quaternion.identity, true );
		GameController.InsertDynamic( Segment12C4, new Vector3( 0, -400, 25320 ), Quaternion.identity, true );
		GameController.InsertDynamic( Segment05C4, new Vector3( 0, -400, 27480 ), Quaternion.identity, true );
		GameController.InsertDynamic( Segment01C1, new Vector3( 0, -400, 29300 ), Quaternion.identity, true );
		GameController.InsertDynamic( Segment15C1, new Vector3( 0, -400, 31720 ), Quaternion.identity, true );
		GameController.InsertDynamic( Segment19C1, new Vector3( 0, -400, 33970 ), Quaternion.identity, true );

		// nbpr carries a running value through each Add_EnemyPool call, which returns the updated
		// value. A sublevel outside 0 to 3 adds no pool.
		int nbpr = 0;
		switch ( sublevel ) {
		case 0:
			nbpr = GameController.Add_EnemyPool( nbpr, 0, 8, true );
			nbpr = GameController.Add_EnemyPool( nbpr, 1, 8, true );
			nbpr = GameController.Add_EnemyPool( nbpr, 2, 8, true );
			break;

		case 1:
			nbpr = GameController.Add_EnemyPool( nbpr, 3, 8, true );
			nbpr = GameController.Add_EnemyPool( nbpr, 4, 8, true );
			nbpr = GameController.Add_EnemyPool( nbpr, 2, 8, true );
			break;

		case 2:
			nbpr = GameController.Add_EnemyPool( nbpr, 5, 8, true );
			nbpr = GameController.Add_EnemyPool( nbpr, 4, 8, true );
			nbpr = GameController.Add_EnemyPool( nbpr, 0, 8, true );
			break;

		case 3:
			nbpr = GameController.Add_EnemyPool( nbpr, 1, 8, true );
			nbpr = GameController.Add_EnemyPool( nbpr, 5, 8, true );
			nbpr = GameController.Add_EnemyPool( nbpr, 14, 8, true );
			break;
		}

		GameController.MainLight.light.color = new Color( 1, 0.68235294117647f, 0.22352941176471f, 1 );
		GameController.MainLight.transform.rotation = Quaternion.Euler( 0, 100, 0 );
	}

}
