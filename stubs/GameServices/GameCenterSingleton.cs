// Stand-in for the services plug-in's Game Center singleton: Instance makes the one instance on
// first use. It holds nothing and talks to no one.
public class GameCenterSingleton {
	static GameCenterSingleton instance;

	public static GameCenterSingleton Instance {
		get {
			if (instance == null) instance = new GameCenterSingleton();
			return instance;
		}
	}
}
