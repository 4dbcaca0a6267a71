using UnityEngine;


namespace LanvoRix
{
	/// <summary>
	/// Makes an object with a collider answer taps: IslandInput calls OnClick, which raises OnClickEvent.
	/// </summary>
	public class Clickable : MonoBehaviour
	{
		public delegate void ClickAction(GameObject gameObject);

		public event ClickAction OnClickEvent;

		public static Clickable Instance(GameObject gameObject)
		{
			Clickable instance = gameObject.GetComponent<Clickable>();
			if (instance == null)
			{
				instance = gameObject.AddComponent<Clickable>();
			}
			return instance;
		}

		public void OnClick(GameObject gameObject)
		{
			if (OnClickEvent != null)
			{
				OnClickEvent(gameObject);
			}
		}
	}
}
