/// <summary>
/// A plain (non-MonoBehaviour) singleton: the first use of Instance makes the one T.
/// </summary>
public class NUSingleton<T> where T : class, new()
{
	static T s_instance;

	public static T Instance
	{
		get
		{
			if (s_instance == null)
				s_instance = new T();
			return s_instance;
		}
	}
}
