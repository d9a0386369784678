/// <summary>
/// シーンのビルド番号 (0: Title, 1: Game)
/// </summary>
public enum SceneId
{
	IngameManager = 0,
	Result = 1,
}
