using ILRuntime.Runtime.Enviorment;

namespace Assets.Scripts.ILRuntimeAdaptor
{
	/// <summary>
	/// Lets hot-fix coroutines (IEnumerator) be run by the main assembly's MonoBehaviours.
	/// </summary>
	public class CoroutineAdapter : CrossBindingAdaptor
	{
	}
}
