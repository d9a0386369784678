/// <summary>
/// タグ名
/// </summary>
public static class Tag
{
	public const string Player = "Player";
}
