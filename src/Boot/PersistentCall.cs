using UnityEngine;

namespace Boot
{
	/// <summary>
	/// An inspector binding with an object argument (a Button's persistent call such as InfoWindow.BarButton_ShowDetail(row)):
	/// the argument is a serialized reference, so a cloned row calls with its own clone, as Unity's serialized listener does.
	/// </summary>
	public class PersistentCall : MonoBehaviour
	{
		public MonoBehaviour target;
		public string method;
		public Object argument;

		public void Invoke()
		{
			target.GetType().GetMethod(method).Invoke(target, new object[] { argument });
		}

		/// <summary>Binds button's click to target.method(argument).</summary>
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
