/*
 * Splash screen that turns the attached AudioSource on only when the MUSIC_ON preference is 1
 * (default 1), then runs a fade sequence that ends by loading the Title scene.
 */
using System.Security.Cryptography.X509Certificates;
using UnityEngine;
using DG.Tweening;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
public class CompanyLogoView : MonoBehaviour {

	public Image Background;
	public Image CompanyLogo;

	// Use this for initialization
	void Start () {
        int music_on = PlayerPrefs.GetInt("MUSIC_ON", 1);
        AudioSource audio = GetComponent<AudioSource>();
        audio.enabled = (music_on == 1);

        Background.color = Color.black;
		CompanyLogo.color = new Color(1.0f,1.0f,1.0f,0.0f);
		Sequence sequence = DOTween.Sequence();
		// The steps run one after another: background to white in 0.5 s, logo fade-in over 1.5 s,
		// then a 0.8 s pause. Title therefore loads about 2.8 s after Start.
		sequence.Append(Background.DOColor(Color.white, 0.5f))
			.Append(CompanyLogo.DOFade(1.0f, 1.5f))
			.AppendInterval(0.8f)
			.AppendCallback(LoadTitle);
	}

	private void LoadTitle()
	{
		SceneManager.LoadScene("Title");
	}
}
