/*
 * Keeps the player's settings (graphics quality, music, sound effects, push, language and server
 * group) in PlayerPrefs and applies them to the running game. Init must run first: it reads each
 * stored value into the backing fields without writing it back, then applies quality and sound.
 * After that, each property setter updates its field, applies its effect where there is one, and
 * saves at once. The inspector-filled m_language table chooses the default language, and
 * ApplyNewLanguage reloads fonts and strings and then passes through the Loading scene.
 */
using UnityEngine;

public class OptionManager : MonoBehaviour {

    /// <summary>
    /// PlayerPrefs key names; renaming one makes earlier saved values unreachable, so Init falls
    /// back to its defaults for that option.
    /// </summary>
    const string QUALITY_KEY = "QUALITY";
    const string BGM_KEY = "BGM";
    const string SFX_KEY = "SFX";
    const string PUSH_KEY = "PUSH";
    const string LANGCODE_KEY = "LANGCODE";
    const string SERVER_GROUP_ID_KEY = "login.server_group_id";

    [System.Serializable()]
    public struct LanguageSelector {
        public SystemLanguage systemLanguage;
        public LANG_CODE langCode;
    }

    /// <summary>
    /// An entry whose systemLanguage is Unknown matches every device language and ends the scan, so
    /// it serves as a catch-all for entries placed after it.
    /// </summary>
    public LanguageSelector[] m_language;

    static OptionManager _instance;
    public static OptionManager Instance {
        get {
            // The prefab path is loaded only while the cached reference is null, so later accesses
            // reuse the same object.
            if (_instance == null)
                _instance = CALRERO.CALRERO_Util.UnityObjectSingleton<OptionManager>("appBundle/Game/OptionManager", null);
            return _instance;
        }
    }

    QUALITY_CODE _quality;
    public QUALITY_CODE QUALITY {
        get { return _quality; }
        set {
            _quality = value;

            // The enum is cast straight to a QualitySettings level index, so QUALITY_CODE values
            // must line up with the project's quality levels.
            QualitySettings.SetQualityLevel((int)value);
            CommitValue(QUALITY_KEY, (int)value);
        }
    }

    bool _bgm;
    public bool BGM {
        get { return this._bgm; }
        set {
            this._bgm = value;
            // ApplySoundOption reads both the BGM and SFX properties, so the field has to be
            // assigned before this call.
            ApplySoundOption();

            CommitValue(BGM_KEY, (value) ? 1 : 0);
        }
    }

    bool _sfx;
    public bool SFX {
        get { return this._sfx; }
        set {
            this._sfx = value;
            ApplySoundOption();

            CommitValue(SFX_KEY, (value) ? 1 : 0);
        }
    }

    bool _pushKey;
    public bool PUSH {
        get { return _pushKey; }
        set {
            // Push is only stored here; nothing else is applied when it changes.
            _pushKey = value;
            CommitValue(PUSH_KEY, (value) ? 1 : 0);
        }
    }

    LANG_CODE _langCode;
    public LANG_CODE LANGCODE {
        get { return _langCode; }
        set {
            // Only stores the code; fonts and strings change when ApplyNewLanguage runs.
            _langCode = value;
            CommitValue(LANGCODE_KEY, (int)value);
        }
    }

    int _serverIndex;
    public int SERVERINDEX {
        get { return _serverIndex; }
        set {
            _serverIndex = value;
            CommitValue(SERVER_GROUP_ID_KEY, value);
        }
    }

    /// <summary>
    /// Fields are set directly rather than through the setters, so nothing is written key by key.
    /// Defaults are: sound and push on (1), quality from memory size, language from the device
    /// language, and server group -1.
    /// </summary>
    public void Init()
    {
        _quality        = (QUALITY_CODE)PlayerPrefs.GetInt(QUALITY_KEY, (int)GetDefaultQuality());
        _bgm            = PlayerPrefs.GetInt(BGM_KEY, 1) != 0;
        _sfx            = PlayerPrefs.GetInt(SFX_KEY, 1) != 0;
        _pushKey        = PlayerPrefs.GetInt(PUSH_KEY, 1) != 0;
        _langCode       = (LANG_CODE)PlayerPrefs.GetInt(LANGCODE_KEY, (int)GetDefaultLanguage());
        _serverIndex    = PlayerPrefs.GetInt(SERVER_GROUP_ID_KEY, -1);

        PlayerPrefs.Save();

        // The setter was bypassed above, so the stored quality is applied here.
        QualitySettings.SetQualityLevel((int)_quality);

        ApplySoundOption();
    }

    /// <summary>
    /// Music is resumed or stopped through BgmManager, while effects use NGUI's global volume,
    /// which is only ever 1 or 0.
    /// </summary>
    void ApplySoundOption() {
        if (BGM)
            BgmManager.GetInstance().ResumeBgm();
        else
            BgmManager.GetInstance().stopBgm();

        if (SFX)
            NGUITools.soundVolume = 1.0f;
        else
            NGUITools.soundVolume = 0f;
    }

    /// <summary>
    /// 옵션 값을 PlayerPerf에 기록합니다.
    /// </summary>
    /// <param name="key"></param>
    /// <param name="value"></param>
    void CommitValue(string key, int value) {
        // Each call flushes to disk, so changing several options in a row causes one write per
        // change.
        PlayerPrefs.SetInt(key, value);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// DeFAULT 품질 값을 메모리 크기에 따라 적용.
    /// mem <= 1G : LOW
    /// mem > 1G : HIGH
    /// </summary>
    /// <returns></returns>
    QUALITY_CODE GetDefaultQuality() {
        	
        // systemMemorySize is in megabytes: 1024 gives LOW and 1025 gives HIGH.
        return (SystemInfo.systemMemorySize <= 1024) ? QUALITY_CODE.LOW : QUALITY_CODE.HIGH;
    }
    
    /// <summary>
    /// 시스템언어를 참조 하여 Default 언어 세팅 
    /// Inspector에보이는 우선순위에따라 SystemLanguage와 국가코드를 매칭한다.
    /// 기본 국가코드는 ZH_HANT (대만)이고 설정된 언어가 없을시 기본값으로 사용된다.
    /// </summary>
    /// <returns></returns>
    LANG_CODE GetDefaultLanguage() {
        int defIdx = -1;
        SystemLanguage sysLanguage = Application.systemLanguage;

        // The first match in array order wins. With [Korean→ko, Unknown→en], a Japanese device
        // gets en and a Korean device gets ko. With no match or an empty array, the result is
        // zh_hant.
        for(int i = 0; i < m_language.Length; i++) {
            SystemLanguage iter = m_language[i].systemLanguage;
            if(iter == SystemLanguage.Unknown || iter == sysLanguage) {
                defIdx = i;
                break;
            }
        }

        return (defIdx != -1) ? m_language[defIdx].langCode : LANG_CODE.zh_hant;
    }

    LANG_CODE GetNotMultiLang()
    {
        return LANG_CODE.ko;
    }

    /// <summary>
    /// Codes not listed here get "_en", the same suffix as English.
    /// </summary>
    public static string NationCodeFromLanguage(LANG_CODE code) {
        switch(code) {
            case LANG_CODE.ko:      return "_kr";
            case LANG_CODE.ja:      return "_jp";
            case LANG_CODE.en:      return "_en";
            case LANG_CODE.zh_hans: return "_cns";
            case LANG_CODE.zh_hant: return "_cnt";
            case LANG_CODE.th:      return "_th";
            case LANG_CODE.pt:      return "_pt";
            case LANG_CODE.es:      return "_es";
            case LANG_CODE.vi:      return "_vi";
            case LANG_CODE.id:      return "_id";
            default:                return "_en";
        }
    }

    /// <summary>
    /// Display names are written in each language's own script; unlisted codes show "English".
    /// </summary>
    static string GetLanguageName(LANG_CODE code) {
        switch(code) {
            case LANG_CODE.ko:      return "한국어";
            case LANG_CODE.ja:      return "日本語";
            case LANG_CODE.en:      return "English";
            case LANG_CODE.zh_hans: return "简体中文";
            case LANG_CODE.zh_hant: return "繁體中文";
            case LANG_CODE.th:      return "ไทย";
            case LANG_CODE.pt:      return "português";
            case LANG_CODE.es:      return "Español";
            case LANG_CODE.vi:      return "Tiếng Việt";
            case LANG_CODE.id:      return "bahasa Indonesia";
            default:                return "English";
        }
    }

    public string GetNationPostfix() {
        return NationCodeFromLanguage(LANGCODE);
    }

    public string GetCurLangString() {
        return GetLanguageName(LANGCODE);
    }

    /// <summary>
    /// Commits the current code again, then reloads fonts before resetting the UI, stage, scene
    /// name, mission experience and buffs. Strings are reloaded last, just before the Loading scene
    /// starts.
    /// </summary>
    public void ApplyNewLanguage() {
        CommitValue(LANGCODE_KEY, (int)LANGCODE);

        ResManager.Instance.FontLoad();
        ResManager.Instance.ChangeFontToAssetBundle();

        // Loading 준비
        GAME.GetInstance().UIID = CALRERO.UI_ID.NONE;
        GAME.GetInstance().StageID = 0;
		GAME.GetInstance().LoadSceneName = string.Empty;
        // 경험치 리셋
        GAME.GetInstance().GetComponent<MissionChecker>().GainExp = 0;

		GAME.GetInstance().BuffListReset();

        Data.GetInstance().ReloadStringData();

        // LoadLevel loads by scene name, so "Loading" must be in the build's scene list.
        Application.LoadLevel("Loading");
    }
}
