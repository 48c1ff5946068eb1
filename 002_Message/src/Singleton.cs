/// <summary>
/// One shared T per closed type, created on first access. Internal, so the hot-fix assembly's own
/// HotFix_Project.Singleton<T> is the one its code sees.
/// </summary>
internal class Singleton<T> where T : new()
{
	private static T instance;
	public static T Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new T();
			}
			return instance;
		}
	}
}
