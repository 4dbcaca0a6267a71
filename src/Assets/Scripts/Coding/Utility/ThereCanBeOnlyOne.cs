using UnityEngine;

public class ThereCanBeOnlyOne : MonoBehaviour {

	public GameObject Prefab;

	void Awake()
	{
		// Instantiate prefab if there is not an existing object with the same name
		if (Prefab != null)
		{
			if (GameObject.Find(Prefab.name) == false)
			{
				GameObject newGO = GameObject.Instantiate(Prefab);
				// Dropping Unity's "(Clone)" suffix lets the next Awake find this instance by
				// name.
				newGO.name = Prefab.name;
			}
		}
		else
		{
			Debug.LogError("Error prefab not set so There Can't Be Only One",this);
		}
	}

	// Use this for initialization
	void Start () {
	
	}
}
