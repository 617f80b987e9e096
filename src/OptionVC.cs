/*
 * Runs the settings panel. Start reads the current values from gl and PlayerPrefs, InitView sets
 * the localized labels and the control positions once, and UpdateView repaints the state-dependent
 * visuals after each change. Most handlers write their choice into gl right away. Map type, night
 * effect and graphics level stay in fields until close. OnTouchClose saves every setting to
 * PlayerPrefs, applies the quality level, rewrites distance labels already on screen, and
 * refreshes city labels and language text. It then either reloads the main scene, if the map type
 * changed, or destroys the panel.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 환경설정 처리로직
/// </summary>
public class OptionVC : BaseObject
{
    /// <summary>
    /// Inclusive bounds for gl.CityLabelSize. OnChangeCityLabelSize stops at them, and UpdateView
    /// disables the matching button once a bound is reached.
    /// </summary>
    private const int MIN_CITY_LABEL_SIZE = 15;
    private const int MAX_CITY_LABEL_SIZE = 35;

    private const int LANGUAGE_NUM = 7;


    private Etc.Classes.Lang.Lang lang_mgr;

    /// <summary>
    /// 프레임 RectTransform
    /// </summary>
    public RectTransform frame;

    // Text
    public Text optionTitle;
    public Text textTextSetting;
    public Text textSoundSetting;
    public Text textDisplaySetting;
    public Text optionMusic;
    public Text optionSound;
    public Text optionDistance;
    public Text optionIncrement;
    public Text optionMapType;
    public Text optionGraphic;
    public Text optionGraphicLow;
    public Text optionGraphicNormal;
    public Text optionGraphicHigh;
    public Text textNightEffect;
    public Text textPlaneAutoReplace;
    public Text textCityLabelSizeText;
    public Text textCityLabelSize;
    public Text textLanguageText;
    public Text textCurrentLanguage;
    public Text textZoomSpeed;

    // sprite
    public Sprite[] spriteSoundBtnBg;
    public Sprite[] spriteSoundIcon;

    // button
    public Button[] buttonLanguage;

    // Sound
    public Button musicOnOff;
    public Button soundOnOff;
    public Image  imageMusicOnOff;
    public Image  imageSoundOnOff;
    public Slider musicVolumeSlider;
    public Slider soundVolumeSlider;
    public Image  musicVolumeHandle;
    public Image  soundVolumeHandle;

    // Toggle
    public Toggle[] distanceToggle;
    public Toggle[] incrementToggle;
    public Toggle[] mapTypeToggle;
    public Toggle[] toggleNightEffect;

    // Graphic
    public Button[] graphicButton;
    public Sprite[] graphicButtonSprite;

    // Zoom
    public Slider sliderZoomSpeed;

    // City Label
    public Button buttonMinusCityLabelSize;
    public Button buttonPlusCityLabelSize;

    // Plane
    public Button buttonPlaneAutoReplace;

    // Language
    public GameObject objFrameLangs;
    public RectTransform rectTrLanguageArrow;


    /// <summary>
    /// Pending quality index, matching the index into graphicButton. It is read from
    /// QualitySettings in InitView and applied only in OnTouchClose.
    /// </summary>
    private int graphic_level = 1;

    /// <summary>
    /// 초기화 완료 Tag
    /// </summary>
    private bool isInit;

    /// <summary>
    /// 밤낮효과 사용여부
    /// </summary>
    private int night_blend;

    /// <summary>
    /// 언어가 변경되는 경우를 체크하기 위한 변수
    /// </summary>
    private int pre_language;
    /// <summary>
    /// Pending map type from the toggles. At close it is compared with gl.MapType to decide whether
    /// the main scene is reloaded.
    /// </summary>
    private int map_type;

    // Use this for initialization
    void Start()
    {
        // Snapshot of the language at open, so OnTouchClose can tell whether OnSelectLanguage
        // changed it.
        pre_language = gl.Language;
        map_type = gl.MapType;
        // Defaults to 1 when the key is absent. The value also serves as the index into
        // toggleNightEffect.
        night_blend = PlayerPrefs.GetInt("NIGHT_BLEND", 1);       // 밤낮효과 사용여부

        InitView();                 // 초기화에 처리할것들
        UpdateView();               // Language Data가 초기화된 후 처리할것들
        // Set last so that change handlers guarded by isInit return early for the control values
        // assigned in InitView, instead of writing back or playing sounds.
        isInit = true;              // 초기화 완료
    }


    /// <summary>
    /// OptionVC 초기화
    /// </summary>
    void InitView()
    {
        // localized text
        lang_mgr = new Etc.Classes.Lang.Lang("language", "option_" + gl.Language.ToString());
        optionTitle.text = lang_mgr.getString("title");
        optionMusic.text = lang_mgr.getString("music");
        optionSound.text = lang_mgr.getString("sound");
        optionDistance.text = lang_mgr.getString("distance");
        optionIncrement.text = lang_mgr.getString("increment");
        optionMapType.text = lang_mgr.getString("map_type");
        optionGraphic.text = lang_mgr.getString("graphic");
        optionGraphicLow.text = lang_mgr.getString("low");
        optionGraphicNormal.text = lang_mgr.getString("normal");
        optionGraphicHigh.text = lang_mgr.getString("high");
        textTextSetting.text = lang_mgr.getString("text_setting");
        textLanguageText.text = lang_mgr.getString("select_language");
        textSoundSetting.text = lang_mgr.getString("sound_setting");
        textDisplaySetting.text = lang_mgr.getString("display_setting");
        textNightEffect.text = lang_mgr.getString("night_effect");
        textZoomSpeed.text = lang_mgr.getString("zoom_speed");
        textCityLabelSizeText.text = lang_mgr.getString("city_label_size");
        textPlaneAutoReplace.text = lang_mgr.getString("plane_auto_replace");
        buttonPlaneAutoReplace.GetComponentInChildren<Text>().text = lang_mgr.getString("setting");

        // Stored setting values are used directly as toggle indices, so each must lie within its
        // toggle array.
        distanceToggle[gl.DistanceUnits].isOn = true;
        incrementToggle[gl.IncrementRoutes].isOn = true;
        mapTypeToggle[map_type].isOn = true;
        toggleNightEffect[night_blend].isOn = true;

        sliderZoomSpeed.value = gl.ZoomSpeed;

        // Sliders use ten times the stored volume: 0.7 shows as 7, and the handlers multiply by
        // 0.1 to convert back.
        musicVolumeSlider.value = gl.MusicVolume * 10;
        soundVolumeSlider.value = gl.SoundVolume * 10;

        // A muted channel shows an empty slider while gl keeps its previous volume, so unmuting
        // can restore it.
        if (gl.MusicOn == 0)
        {
            musicVolumeSlider.value = 0;
        }
        if (gl.SoundOn == 0)
        {
            soundVolumeSlider.value = 0;
        }

        // graphicButton is indexed by the same number as the engine quality level.
        graphic_level = QualitySettings.GetQualityLevel();

        for (int i = 0; i < buttonLanguage.Length; i++)
        {
            buttonLanguage[i].GetComponentInChildren<Text>().text = gl.LanguageText[i];
        }
        objFrameLangs.SetActive(false);
    }

    /// <summary>
    /// Repaints from current state and is called after every change. Sprite index 0 marks off and 1
    /// marks on. A channel counts as off when it is muted or its slider sits at 0.
    /// </summary>
    void UpdateView()
    {
        if (gl.MusicOn == 0 || musicVolumeSlider.value == 0)
        {
            musicOnOff.image.sprite = spriteSoundBtnBg[0];
            imageMusicOnOff.sprite = spriteSoundIcon[0];
            musicVolumeHandle.color = Color.gray;
        }
        else
        {
            musicOnOff.image.sprite = spriteSoundBtnBg[1];
            imageMusicOnOff.sprite = spriteSoundIcon[1];
            musicVolumeHandle.color = Color.white;
        }

        if (gl.SoundOn == 0 || soundVolumeSlider.value == 0)
        {
            soundOnOff.image.sprite = spriteSoundBtnBg[0];
            imageSoundOnOff.sprite = spriteSoundIcon[0];
            soundVolumeHandle.color = Color.gray;
        }
        else
        {
            soundOnOff.image.sprite = spriteSoundBtnBg[1];
            imageSoundOnOff.sprite = spriteSoundIcon[1];
            soundVolumeHandle.color = Color.white;
        }

        // Only the button whose index equals graphic_level gets the selected sprite and white
        // text; the rest are shown unselected with grey text.
        for (int i = 0; i < graphicButton.Length; i++)
        {
            if (i == graphic_level)
            {
                graphicButton[i].image.sprite = graphicButtonSprite[1];
                graphicButton[i].GetComponentInChildren<Text>().color = Color.white;
            }
            else
            {
                graphicButton[i].image.sprite = graphicButtonSprite[0];
                graphicButton[i].GetComponentInChildren<Text>().color = ImageColor._Gray;
            }
        }

        textCityLabelSize.text = gl.CityLabelSize.ToString();
        // Minus is usable only above 15 and plus only below 35, so at 35 only minus stays active.
        SetGui.SetButton(buttonMinusCityLabelSize, gl.CityLabelSize > MIN_CITY_LABEL_SIZE);
        SetGui.SetButton(buttonPlusCityLabelSize, gl.CityLabelSize < MAX_CITY_LABEL_SIZE);

        textCurrentLanguage.text = gl.LanguageText[gl.Language];
        // The arrow points at 0° while the list is open and is turned 180° while it is closed.
        if (objFrameLangs.activeSelf)
        {
            rectTrLanguageArrow.localEulerAngles = Vector3.zero;
        }
        else
        {
            rectTrLanguageArrow.localEulerAngles = new Vector3(0, 0, 180);
        }
        // The button for the current language is made non-interactable so it cannot be picked
        // again.
        for (int i = 0; i < buttonLanguage.Length; i++)
        {
            if (i == gl.Language)
            {
                buttonLanguage[i].GetComponentInChildren<Text>().color = ImageColor._White;
                buttonLanguage[i].interactable = false;
            }
            else
            {
                buttonLanguage[i].GetComponentInChildren<Text>().color = Color.white;
                buttonLanguage[i].interactable = true;
            }
        }
    }

    /// <summary>
    /// 음악ONOFF
    /// </summary>
    public void OnTouchMusic()
    {
        // Flips the music channel. Turning it off pauses playback and zeroes the slider but leaves
        // gl.MusicVolume as it was. Turning it on resumes playback and restores the slider from
        // that volume.
        gl.PlaySound_ClickButton();

        if (gl.MusicOn == 1)
        {
            gl.MusicOn = 0;
            gl.PauseMusic();
            // If this slider change reaches OnMusicValueChanged, MusicOn is already 0 and the
            // value is 0, so none of its branches act.
            musicVolumeSlider.value = 0;
        }
        else
        {
            gl.MusicOn = 1;
            gl.PlayMusic();
            // Assigned after MusicOn becomes 1, so a resulting OnMusicValueChanged takes its
            // second branch and stores the same volume back.
            musicVolumeSlider.value = gl.MusicVolume * 10;
        }

        UpdateView();
    }

    /// <summary>
    /// 사운드ONOFF
    /// </summary>
    public void OnTouchSound()
    {
        // Same as OnTouchMusic but for effects, with no playback to pause or resume.
        gl.PlaySound_ClickButton();

        if (gl.SoundOn == 1)
        {
            gl.SoundOn = 0;         // 효과음 Off
            soundVolumeSlider.value = 0;
        }
        else
        {
            gl.SoundOn = 1;         // 효과음 On
            soundVolumeSlider.value = gl.SoundVolume * 10;
        }

        UpdateView();
    }

    /// <summary>
    /// Maps slider moves onto three cases. Dragging to 0 while on mutes through OnTouchMusic.
    /// Moving while on stores slider × 0.1 (for example 6 → 0.6) and applies it to the speaker.
    /// Moving above 0 while off unmutes and resumes playback at that volume.
    /// </summary>
    public void OnMusicValueChanged()
    {
        if (isInit == false)
        {
            return;
        }
        else if (gl == null)
        {
            return;
        }

        // Muting this way leaves gl.MusicVolume at its last nonzero value, which the next unmute
        // restores.
        if (gl.MusicOn == 1 && musicVolumeSlider.value == 0)
        {
            OnTouchMusic();
            UpdateView();
        }
        else if (gl.MusicOn == 1)
        {
            gl.MusicVolume = musicVolumeSlider.value * 0.1f;
            gl.Speaker_Music.volume = gl.MusicVolume;
            UpdateView();
        }
        else if (gl.MusicOn == 0 && musicVolumeSlider.value > 0)
        {
            gl.MusicOn = 1;
            gl.PlayMusic();
            gl.MusicVolume = musicVolumeSlider.value * 0.1f;
            gl.Speaker_Music.volume = gl.MusicVolume;
            UpdateView();
        }
    }


    /// <summary>
    /// Same three cases as OnMusicValueChanged, but no speaker volume is set here.
    /// </summary>
    public void OnSoundValueChanged()
    {
        if (isInit == false)
        {
            return;
        }
        else if (gl == null)
        {
            return;
        }

        if (gl.SoundOn == 1 && soundVolumeSlider.value == 0)
        {
            OnTouchSound();
            UpdateView();
        }
        else if (gl.SoundOn == 1)
        {
            gl.SoundVolume = soundVolumeSlider.value * 0.1f;
            UpdateView();
        }
        else if (gl.SoundOn == 0 && soundVolumeSlider.value > 0)
        {
            gl.SoundOn = 1;
            gl.SoundVolume = soundVolumeSlider.value * 0.1f;
            UpdateView();
        }
    }

    /// <summary>
    /// 거리단위 변경
    /// </summary>
    public void OnDistanceValueChanged()
    {
        if (isInit == false)
        {
            return;
        }

        gl.PlaySound_ClickButton();

        // The first toggle that is on becomes the setting; if none is on, gl.DistanceUnits keeps
        // its value. OnTouchClose treats 0 as km and 1 as miles.
        for (int i = 0; i < distanceToggle.Length; i++)
        {
            if (distanceToggle[i].isOn == true)
            {
                gl.DistanceUnits = i;

                break;
            }
        }
    }

    /// <summary>
    /// 경로증가량 변경
    /// </summary>
    public void OnIncrementValueChanged()
    {
        if (isInit == false)
        {
            return;
        }

        gl.PlaySound_ClickButton();

        for (int i = 0; i < incrementToggle.Length; i++)
        {
            if (incrementToggle[i].isOn == true)
            {
                gl.IncrementRoutes = i;

                break;
            }
        }
    }

    /// <summary>
    /// 지도모드 변경
    /// </summary>
    public void OnMapTypeValueChanged()
    {
        if (isInit == false)
        {
            return;
        }

        gl.PlaySound_ClickButton();

        // Only the local map_type changes here. gl.MapType is updated at close, and only if the
        // value differs.
        for (int i = 0; i < mapTypeToggle.Length; i++)
        {
            if (mapTypeToggle[i].isOn == true)
            {
                map_type = i;

                break;
            }
        }
    }

    /// <summary>
    /// 밤낮효과 변경
    /// </summary>
    public void OnNightEffectValueChanged()
    {
        if (isInit == false)
        {
            return;
        }

        gl.PlaySound_ClickButton();

        // Index 0 is off and 1 is on; OnTouchClose shows the sun only when this is 1.
        for (int i = 0; i < toggleNightEffect.Length; i++)
        {
            if (toggleNightEffect[i].isOn == true)
            {
                night_blend = i;

                break;
            }
        }
    }

    /// <summary>
    /// 화질조정
    /// </summary>
    public void OnClickGraphicQuality(int idx)
    {
        // Picking the current level again is ignored. The new level is only shown here and is
        // applied by OnTouchClose.
        if (graphic_level == idx)
        {
            return;
        }

        graphic_level = idx;

        UpdateView();
    }

    /// <summary>
    /// Zoom Speed 조정
    /// </summary>
    public void OnZoomSpeedChanged()
    {
        if (isInit == false)
        {
            return;
        }

        // Stored as the raw slider value, with no scaling.
        gl.ZoomSpeed = sliderZoomSpeed.value;
    }

    /// <summary>
    /// Plane Auto Replace VC open
    /// </summary>
    public void OnTouchPlaneAutoReplace()
    {
        // Opens the auto-replace view as a separate instance loaded from Resources; this panel
        // stays as it is.
        Instantiate(Resources.Load("SubView/PlaneList/PlaneAutoChangeVC"));
    }

    /// <summary>
    /// plus == 0 decreases the size and any other value increases it, one step within 15..35. At a
    /// bound the call does nothing and plays no sound.
    /// </summary>
    public void OnChangeCityLabelSize(int plus)
    {
        if (plus == 0)
        {
            if (gl.CityLabelSize > MIN_CITY_LABEL_SIZE)
            {
                gl.PlaySound_PlusMinus();

                gl.CityLabelSize--;
                UpdateView();
            }
        }
        else
        {
            if (gl.CityLabelSize < MAX_CITY_LABEL_SIZE)
            {
                gl.PlaySound_PlusMinus();

                gl.CityLabelSize++;
                UpdateView();
            }
        }
    }

    public void OnShowLanguageList()
    {
        gl.PlaySound_ClickButton();
        
        // Toggles the list visibility; UpdateView then turns the arrow to match.
        objFrameLangs.SetActive(!objFrameLangs.activeSelf);
        UpdateView();
    }

    public void OnSelectLanguage(int lang_idx)
    {
        gl.PlaySound_ClickButton();

        objFrameLangs.SetActive(false);
        // The language changes in gl at once, but text is reloaded only in OnTouchClose. This
        // panel's own labels keep the old language.
        gl.Language = lang_idx;
        UpdateView();
    }

    /// <summary>
    /// 환경설정 닫기
    /// </summary>
    public void OnTouchClose()
    {
        if (gl == null)
        {
            gl.PlaySound_ClosingPage();
            Destroy(gameObject);

            return;
        }

        // Every setting is written on close, including unchanged ones.
        PlayerPrefs.SetInt("SOUND_ON" , gl.SoundOn);            // 사운드 온오프
        PlayerPrefs.SetFloat("SOUND_VOLUME" , gl.SoundVolume);  // 사운드 효과음 음량
        PlayerPrefs.SetInt("MUSIC_ON" , gl.MusicOn);            // 음악 온오프
        PlayerPrefs.SetFloat("MUSIC_VOLUME" , gl.MusicVolume);  // 음악 음량

        PlayerPrefs.SetInt("DISTANCE_UNITS", gl.DistanceUnits);       // 거리단위(mile/km)
        PlayerPrefs.SetInt("INCREMENT_ROUTES", gl.IncrementRoutes);   // 경로증가량
        PlayerPrefs.SetInt("CITY_LABEL_SIZE", gl.CityLabelSize);      // City Label Text Size
        PlayerPrefs.SetInt("MAP_TYPE", map_type);                     // 지도모드
        PlayerPrefs.SetInt("NIGHT_BLEND",night_blend );               // 밤낮효과 사용여부
        PlayerPrefs.SetInt("CHECK_LANGUAGE", gl.Language);          // 언어
        PlayerPrefs.SetFloat("ZOOM_SPEED", gl.ZoomSpeed);          // 줌 속도

        // graphic 레벨이 변경된 경우 적용
        if (graphic_level != QualitySettings.GetQualityLevel())
        {
            // Applied only when the chosen level differs from the engine's current one.
            QualitySettings.SetQualityLevel(graphic_level);
        }

        // On-screen distance labels tagged "Distance" are rewritten in the new unit. With
        // DistanceUnits 0, "100mi" drops "mi" and parses to 100. Then 100 / 0.6213712 ≈ 160.9
        // rounds to 161, which is formatted by Currency.currency and given "km". "161km" does not
        // parse here, so it is left unchanged.
        GameObject[] objects = GameObject.FindGameObjectsWithTag("Distance");
        if (objects.Length > 0)
        {
            for (int i = 0; i < objects.Length; i++)
            {
                Text textDistance = objects[i].GetComponent<Text>();
                int distance = 0;

                if (gl.DistanceUnits == 0)
                {
                    // "mile" is removed before "mi", so "100mile" does not turn into "100le".
                    if (int.TryParse(textDistance.text.Replace("mile", string.Empty).Replace("mi", string.Empty), out distance) == true)
                    {
                        textDistance.text = Currency.currency(Mathf.RoundToInt(distance / 0.6213712f)) + "km";
                    }
                }
                else if (gl.DistanceUnits == 1)
                {
                    if (int.TryParse(textDistance.text.Replace("km", string.Empty), out distance) == true)
                    {
                        textDistance.text = Currency.currency(Mathf.RoundToInt(distance * 0.6213712f)) + "mi";
                    }
                }
            }
        }

        // 밤낮효과
        if (map_type == 0)
        {
            // The night effect applies only to map type 0. ChangeEarthSetting gets the 0/1 flag,
            // and the sun is active only for 1.
            SceneLoader.Mmgr.ChangeEarthSetting(night_blend);

            if (g.sun != null)
            {
                g.sun.gameObject.SetActive(night_blend == 1);
            }
        }

        // 언어 설정을 했을경우에만 Language Data Reset
        if (pre_language != gl.Language)
        {
            // Language data is reloaded before the main buttons and route city texts are
            // refreshed, so they read the new strings.
            gl.LanguageDataReInit();

            g.game_main_vc.updateButtonText();
            SceneLoader.Pmgr.UpdateRouteInfoCityText();
        }

        // 도시 텍스트 크기변경
        SceneLoader.Mmgr.ChangeCityLabelSize(gl.CityLabelSize);
        // Label size is pushed on every close, whether or not it changed.
        SceneLoader.Cmgr.SetCityLabel();

        // Map type 0 selects the 3D main scene and any other value the 2D one, set on every close.
        if (map_type == 0)
        {
            gl.GameMainSceneName = "GameMain_3D";
        }   
        else
        {
            gl.GameMainSceneName = "GameMain_2D";
        }

        // 지도타입이 바뀔경우 GameMain Scene, MoneyScene 을 다시 로드한다.
        if (map_type != gl.MapType)
        {
            // A new map type resets city selection and company index, tears down the main and
            // money objects and reloads the main scene. In this branch the method neither destroys
            // the panel itself nor plays the closing sound.
            gl.MapType = map_type;
            gl.CityInfoOn = false;
            gl.SelectedCity = -1;
            gl.CompanyIndex = 0;

            SceneLoader.GameMainScene.DestroyGameMainObject();
            SceneLoader.MoneyVCmgr.DestroyMoneyVCObject();

            SceneLoader.LoadGameMainScene(true, SubviewType.None, SubviewType.None);
            g.game_mgr.getServerTime();
        }
        else
        {
            gl.PlaySound_ClosingPage();
            Destroy(gameObject);
        }
    }
}
