using UnityEngine;

/// <summary>
/// Advertisement manager slot held by SceneLoader.ad_mgr. The game shows no ads from this tree,
/// so it carries no members.
/// </summary>
public class ADmanager : MonoBehaviour
{
}
