using UnityEngine;

/// <summary>
/// What a State shows: opening shows the view's object, closing hides it.
/// </summary>
public class GUIView : MonoBehaviour {

	public State State { get; internal set; }

	public virtual void Init()
	{
	}

	public virtual void Open()
	{
		gameObject.SetActive(true);
	}

	public virtual void Close()
	{
		gameObject.SetActive(false);
	}
}
