using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Tutorial guide (SubView/TutorialVC), opened instead of the turn-over view while gl.TutorialOn.
/// Screens call Next when the player does what step gl.TutorialIdx asks; each step shows its own
/// panel, and the tutorial ends once the first route is opened: the server is told, so that the
/// next login does not start it again.
/// </summary>
public class Tutorial : NetworkObject
{
	private enum REQUEST
	{
		COMPLETE_TUTORIAL
	}

	/// <summary>
	/// One panel per step, indexed by gl.TutorialIdx.
	/// </summary>
	public GameObject[] objSteps;

	/// <summary>
	/// Step reached when the route-open screen closes (EndMakeRoute advances 29 and 30).
	/// </summary>
	private const int END_STEP = 31;

	/// <summary>
	/// Destination city of the tutorial route: from step 14 only this city can be touched.
	/// </summary>
	public int EndIdx { get; private set; }

	void Start()
	{
		SceneLoader.tutorialMgr = this;
		// It leads on through the airport scene (steps 17 to 21) and ends with the game, as the main screen's objects do.
		DontDestroyOnLoad(gameObject);
		SceneManager.sceneLoaded += OnSceneLoaded;
		EndIdx = findEndCity();
		updateView();
	}

	void OnDestroy()
	{
		SceneManager.sceneLoaded -= OnSceneLoaded;
		if (SceneLoader.tutorialMgr == this)
		{
			SceneLoader.tutorialMgr = null;
		}
	}

	void OnSceneLoaded(Scene scene, LoadSceneMode mode)
	{
		if (scene.name.Equals("Title"))
		{
			Destroy(gameObject);
		}
	}

	/// <summary>
	/// The nearest existing city at least 150 km from the main city, the shortest route allowed.
	/// </summary>
	int findEndCity()
	{
		int end_idx = -1;
		int min_distance = int.MaxValue;
		for (int i = 0; i < Global.CityNum; i++)
		{
			int distance = gl.GetDistance(gl.MainCity[0], i);
			if (gl.City[i].exist > 0 && distance >= 150 && distance < min_distance)
			{
				min_distance = distance;
				end_idx = i;
			}
		}
		return end_idx;
	}

	void updateView()
	{
		for (int i = 0; i < objSteps.Length; i++)
		{
			objSteps[i].SetActive(i == gl.TutorialIdx);
		}
	}

	public void Next()
	{
		gl.TutorialIdx++;
		if (gl.TutorialIdx >= END_STEP)
		{
			gl.TutorialOn = false;
			gl.TutorialDone = 1;
			g.game_main_vc.updateInstantButton();
			RequestToServer("initial_set/complete_tutorial.php", gl.UserID + "` " + gl.Passwd, (int)REQUEST.COMPLETE_TUTORIAL, 0);
		}
		updateView();
	}

	protected override void ResponseFromServer(string content, int request_idx)
	{
		if (request_idx == (int)REQUEST.COMPLETE_TUTORIAL)
		{
			if (content.Equals("complete_tutorial_ok"))
			{
				Destroy(gameObject);
			}
			else
			{
				showNetworkErrorMessage(content);
			}
		}
	}
}
