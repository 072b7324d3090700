/*
 * On Start, asks the shared LoadingScene to load the scene named SceneName.
 */
using UnityEngine;

public class LoadScene : MonoBehaviour
{

	public string SceneName;


	void Start()
	{
		LoadingScene.instance.LoadScene(this.SceneName);
	}
}
