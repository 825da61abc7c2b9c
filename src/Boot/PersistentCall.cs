using UnityEngine;

namespace Boot
{
	/// <summary>
	/// An inspector binding (a Button's persistent call such as InfoWindow.BarButton_ShowDetail(row), or a window's IsFinished()):
	/// target and argument are serialized references, so a clone calls its own clone, as Unity's serialized listener does.
	/// </summary>
	public class PersistentCall : MonoBehaviour
	{
		public MonoBehaviour target;
		public string method;
		public Object argument;

		public void Invoke()
		{
			System.Reflection.MethodInfo m = target.GetType().GetMethod(method);
			m.Invoke(target, m.GetParameters().Length == 0 ? null : new object[] { argument });
		}

		/// <summary>Binds button's click to target.method(argument), or target.method() when it takes none.</summary>
		public static void Bind(UnityEngine.UI.Button button, MonoBehaviour target, string method, Object argument)
		{
			PersistentCall call = button.gameObject.AddComponent<PersistentCall>();
			call.target = target;
			call.method = method;
			call.argument = argument;
			button.onClick.AddListener(call.Invoke);
		}
	}
}
