// The example host's part: registers every scene builder and the prefabs with the engine.
public static class Scenes {
	public static void RegisterAll() {
		MenuScene.Register();
		CleanUpScene.Register();
		GameScene.Register();
		AlleyScenes.Register();
		Prefabs.Register();
	}
}
