/*
 * Loads game assets either from the Resources folder or from downloaded asset bundles, and keeps a
 * per-language pair of bold and medium fonts that it applies to loaded UI. contentsType decides
 * the source: in LocalResource mode only Resources is used, otherwise the bundle is tried first
 * and Resources under "WillAssetBundle/" is the fallback. Bundle loads map an asset path to a
 * bundle name through DownloadManager's lookup table, fetch the bundle, then load the asset by
 * file name. FontLoad or LoadInAppFont must fill fBold and fMedium before UI is loaded, because
 * the font-swap helpers assign whatever those fields hold, null included.
 */
using System;
using System.IO;
using UnityEngine;
using Random = UnityEngine.Random;
using Object = UnityEngine.Object;


/// <summary>
/// Reached through the lazily created Instance, so all callers of Instance share one set of fonts
/// and one contentsType.
/// </summary>
public class ResManager
{
    /// <summary>
    /// 인스턴스
    /// </summary>
    private static ResManager instance;

    /// <summary>
    /// Any value other than LocalResource makes loaders try asset bundles first and fall back to
    /// Resources.
    /// </summary>
    public ContentsType contentsType = ContentsType.DownloadFromCDN;

    public string assetBundleExtensionName = ".assetBundle";

    public PATCHER_TYPE type = PATCHER_TYPE.Single;
    public int sub_type = 0;

    /// <summary>
    /// Starts null and is filled per language by FontLoad or LoadInAppFont; GetSuitableFont and
    /// UpdateFontForBold hand it out as is.
    /// </summary>
    public Font fBold = null;

    public Font fMedium = null;

    /// <summary>
    /// Language the current fonts were loaded for; FontLoad records it and both font loaders
    /// compare it to OptionManager's code to skip reloading.
    /// </summary>
    private LANG_CODE LANGCODE;

    public ResManager()
    {
    }

    public static ResManager Instance
    {
        get
        {
            return instance ?? (instance = new ResManager());
        }
    }

    public Object LoadOnly(string path)
    {
        return LoadOnly(path, null);
    }
    
    /// <summary>
    /// Returns the raw asset without instantiating it or swapping fonts, unlike Load.
    /// </summary>
    public Object LoadOnly(string path, System.Type type)
    {
        if (IsLocalResource())
        {
            return LoadFromLocal(path, type);
        }

        Object obj = LoadFromBundle(path, type);

        if (obj != null)
        {
            return obj;
        }

        obj = LoadFromLocal(path, type);

        return obj;
    }

    public Object Load(string path)
    {
        return Load(path, null);
    }

    /// <summary>
    /// Always returns a new instance made from the loaded asset, or null when neither source has
    /// it.
    /// </summary>
    public Object Load(string path, System.Type type)
    {
        Object pGameObj = null;

        if (IsLocalResource())
        {
            pGameObj = LoadFromLocal(path, type);

            if( null == pGameObj )
            {
                return null;
            }

            // The prefix test ignores case, so "UI/Main" and "ui/main" both get fonts swapped; the
            // swap is done on the loaded asset before Instantiate, so the copy carries the new
            // fonts.
            if (path.StartsWith("ui/", StringComparison.OrdinalIgnoreCase))
            {
                UpdateFontForOnView((GameObject)pGameObj);
            }
        }
        else
        {
			pGameObj = LoadFromBundle(path, type);

            if (pGameObj != null)
            {
                if (path.StartsWith("ui/", StringComparison.OrdinalIgnoreCase))
                {
                    UpdateFontForOnView((GameObject)pGameObj);
                }
            }
            else
            {
                // Bundle lookup failed, so the Resources copy under "WillAssetBundle/" is used
                // instead.
                pGameObj = LoadFromLocal(path, type);

                if (pGameObj != null)
                {
                    if (path.StartsWith("ui/", StringComparison.OrdinalIgnoreCase))
                    {
                        UpdateFontForOnView((GameObject)pGameObj);
                    }
                }
            }

            if (pGameObj == null)
            {
                return null;
            }
        }

        return UnityEngine.Object.Instantiate(pGameObj);
    }

    /// <summary>
    /// 로컬 리소스 로드
    /// </summary>
    /// <param name="path"></param>
    /// <param name="type"></param>
    /// <returns></returns>
    private Object LoadFromLocal(string path, System.Type type)
    {
        Object pObj = (type == null) ? Resources.Load("WillAssetBundle/" + path) : Resources.Load("WillAssetBundle/" + path, type);
        return pObj;
    }

    /// <summary>
	/// 번들로드 함수
    /// </summary>
    /// <param name="path"></param>
    /// <param name="type"></param>
    /// <returns></returns>
    private Object LoadFromBundle(string path, System.Type type)
    {
        if(type == null)
        {
            // GetTypeStr always returns a type, so a null caller type becomes one guessed from the
            // path.
            type = GetTypeStr(path);
        }
        // Bundle keys are full project paths; GetBundleNameByAssetPath lowercases this, e.g.
        // "UI/Main.prefab" looks up "assets/resources/willassetbundle/ui/main.prefab".
        string bundleName = GetBundleNameByAssetPath("Assets/Resources/WillAssetBundle/" + path);
        AssetBundle pAssetBundle = DownloadManager.Instance.GetWWW(bundleName); 
        // Inside the bundle the asset is found by bare file name, e.g. "UI/Main.prefab" becomes
        // "Main".
        String fileName = Path.GetFileNameWithoutExtension(path);
        Object pObj = null; 
        // Any exception while loading from the bundle is swallowed and null is returned, which
        // lets callers fall back to Resources.
        try
        {
            if(type == null)
            {
                pObj = pAssetBundle.Load(fileName);
            }
            else
            {
                pObj = pAssetBundle.Load(fileName, type);
            }
        } catch( System.Exception) {
        } 

        return pObj;
    }

    /// <summary>
    /// 아틀라스 로드
    /// </summary>
    /// <param name="path"></param>
    /// <returns></returns>
    public UIAtlas LoadAtlas(string path)
    {
        if (IsLocalResource())
        {
            return Resources.Load<UIAtlas>("WillAssetBundle/" + path);
        }

        // LoadFromBundle is asked for UIAtlas, so it yields either null or an atlas and the cast
        // holds.
        UIAtlas atlas = (UIAtlas)LoadFromBundle(path, typeof(UIAtlas));

        if (atlas == null)
        {
            atlas = Resources.Load<UIAtlas>("WillAssetBundle/" + path);
        }

        return atlas;
    }

    /// <summary>
    /// 경로에 따른 타입 반환
    /// </summary>
    /// <param name="path"></param>
    /// <returns></returns>
    private System.Type GetTypeStr(string path)
    {
        // Tests run in order and the first match wins, e.g. "Char/Textures/Skin" gives Texture;
        // "atlas/" has no leading slash, so "UIAtlas/Main" also gives UIAtlas.
        if( path.ToLower().Contains("/materials/"))
        {
            return typeof(Material) ;
        }
        if (path.ToLower().Contains("/textures/"))
        {
            return typeof(Texture);
        }
        if (path.ToLower().Contains("/data/"))
        {
            return typeof(TextAsset);
        }
        if (path.ToLower().Contains("/textures/"))
        {
            return typeof(Texture);
        }
        if (path.ToLower().Contains("atlas/"))
        {
            return typeof(UIAtlas);
        }
        if (path.ToLower().Contains("sound/"))
		return typeof(AudioClip);
        if (path.ToLower().Contains("bgm/"))
            return typeof(AudioClip);
        if (path.ToLower().Contains("/character/"))
            return typeof(GameObject);
        // Paths matching no folder, such as "Char/Hero", are loaded as GameObject.
        return typeof(GameObject);
    }

    /// <summary>
    /// 에셋 경로로 번들명 얻기
    /// </summary>
    /// <param name="path"></param>
    /// <returns></returns>
    public string GetBundleNameByAssetPath(string path)
    {
        string assetBundleName = null;
        try
        {
            // A path missing from the table throws, which the catch turns into a null bundle name.
            assetBundleName = DownloadManager.Instance.BundleNameByAssetUrlDic[path.ToLower()];
        } catch(System.Exception)
        {
        }
        return assetBundleName;
    }

    /// <summary>
    /// 메모리 올라간 에셋 제거
    /// </summary>
    /// <param name="o"></param>
    /// <param name="path"></param>
    public void UnLoad(Object o, string path)
    {
        // Only the asset is released; the path argument is not used.
        Resources.UnloadAsset(o);
    }

    /// <summary>
    /// 로컬리소스 여부
    /// </summary>
    /// <returns></returns>
    public bool IsLocalResource()
    {
        return contentsType == ContentsType.LocalResource;
    }

    private Font GetSuitableFont(string fontName)
    {
        // Names containing "Medium" or "Regular" map to fMedium, which is the Regular face for Thai
        // and the default languages. Every other name, including "Black", maps to fBold.
        if (fontName.Contains("Medium") || fontName.Contains("Regular"))
        {
            return fMedium;
        }
        return fBold;
    }
    
    /// <summary>
    /// 폰트 로딩
    /// </summary>
    public void LoadInAppFont() {
        // Only FontLoad stores LANGCODE, so this early return compares against the language
        // FontLoad last recorded.
        if (LANGCODE == OptionManager.Instance.LANGCODE && fBold != null && fMedium != null)
        {
            return;
        }

        // Thai gets the Thai Noto faces and every other language the general Noto faces, all from
        // Resources under "appBundle/Font/".
        if (OptionManager.Instance.LANGCODE == LANG_CODE.th)
        {
            fBold = Resources.Load<Font>("appBundle/Font/NotoSansThai-Bold");
            fMedium = Resources.Load<Font>("appBundle/Font/NotoSansThai-Regular");
        }
        else
        {
            fBold = Resources.Load<Font>("appBundle/Font/NotoSans-Bold");
            fMedium = Resources.Load<Font>("appBundle/Font/NotoSans-Regular");
        }
    }
    
    /// <summary>
    /// 폰트 로딩
    /// </summary>
    public void FontLoad()
    {
        // Reloading is skipped only when the language is unchanged and both fonts are already set;
        // a null font forces a reload.
        if (LANGCODE == OptionManager.Instance.LANGCODE && fBold != null && fMedium != null)
        {
            return;
        }
        LANGCODE = OptionManager.Instance.LANGCODE;
        // Korean, Japanese and the two Chinese scripts come from "WillAssetBundle/Font/" in local
        // mode and from per-language font bundles otherwise; Thai and the default case load from
        // "AppBundle/Font/" in both modes.
        if (IsLocalResource())
        {
            switch (LANGCODE)
            {
                case LANG_CODE.ko:
                    fBold = Resources.Load<Font>("WillAssetBundle/Font/NotoSansKR-Bold");
                    fMedium = Resources.Load<Font>("WillAssetBundle/Font/NotoSansKR-Medium");
                break;
                case LANG_CODE.ja:
                    fBold = Resources.Load<Font>("WillAssetBundle/Font/NotoSansJP-Bold");
                    fMedium = Resources.Load<Font>("WillAssetBundle/Font/NotoSansJP-Medium");
                break;
                case LANG_CODE.zh_hans:
                    fBold = Resources.Load<Font>("WillAssetBundle/Font/NotoSansSC-Bold");
                    fMedium = Resources.Load<Font>("WillAssetBundle/Font/NotoSansSC-Medium");
                break;
                case LANG_CODE.zh_hant:
                    fBold = Resources.Load<Font>("WillAssetBundle/Font/NotoSansTC-Bold");
                    fMedium = Resources.Load<Font>("WillAssetBundle/Font/NotoSansTC-Medium");
                break;
                case LANG_CODE.th:
                    fBold = Resources.Load<Font>("AppBundle/Font/NotoSansThai-Bold");
                    fMedium = Resources.Load<Font>("AppBundle/Font/NotoSansThai-Regular");
                break;
                default:
                    fBold = Resources.Load<Font>("AppBundle/Font/NotoSans-Bold");
                    fMedium = Resources.Load<Font>("AppBundle/Font/NotoSans-Regular");
                break;
            }
        }
        else
        {
            switch (LANGCODE)
            {
                case LANG_CODE.ko:
                    // Each language's two faces come from one font bundle, e.g. Korean uses
                    // "font_kr.assetBundle" for both Bold and Medium.
                    fBold = (Font)TSContentsLoader.Instance.GetAsset("font_kr.assetBundle", "NotoSansKR-Bold", typeof(Font));
                    fMedium = (Font)TSContentsLoader.Instance.GetAsset("font_kr.assetBundle", "NotoSansKR-Medium", typeof(Font));
                break;
                case LANG_CODE.ja:
                    fBold = (Font)TSContentsLoader.Instance.GetAsset("font_jp.assetBundle", "NotoSansJP-Bold", typeof(Font));
                    fMedium = (Font)TSContentsLoader.Instance.GetAsset("font_jp.assetBundle", "NotoSansJP-Medium", typeof(Font));
                break;
                case LANG_CODE.zh_hans:
                    fBold = (Font)TSContentsLoader.Instance.GetAsset("font_cns.assetBundle", "NotoSansSC-Bold", typeof(Font));
                    fMedium = (Font)TSContentsLoader.Instance.GetAsset("font_cns.assetBundle", "NotoSansSC-Medium", typeof(Font));
                break;
                case LANG_CODE.zh_hant:
                    fBold = (Font)TSContentsLoader.Instance.GetAsset("font_cnt.assetBundle", "NotoSansTC-Bold", typeof(Font));
                    fMedium = (Font)TSContentsLoader.Instance.GetAsset("font_cnt.assetBundle", "NotoSansTC-Medium", typeof(Font));
                    break;
                case LANG_CODE.th:
                    fBold = Resources.Load<Font>("AppBundle/Font/NotoSansThai-Bold");
                    fMedium = Resources.Load<Font>("AppBundle/Font/NotoSansThai-Regular");
                break;
                default:
                    fBold = Resources.Load<Font>("AppBundle/Font/NotoSans-Bold");
                    fMedium = Resources.Load<Font>("AppBundle/Font/NotoSans-Regular");
                break;
            }
        }
    }

    /// <summary>
    /// 폰트 처리(Old Ver)
    /// </summary>
    /// <param name="pRoot"></param>
    public void UpdateFontForOnView(GameObject pRoot)
    {
        // Passing true includes inactive children, so hidden parts of the view get the new fonts
        // as well.
        UILabel[] labels = pRoot.GetComponentsInChildren<UILabel>(true);

        for (int i = 0; i < labels.Length; i++)
        {
            // Labels without a TrueType font are left as they are.
            if (null == labels[i] || null == labels[i].trueTypeFont)
            {
                continue;
            }
            // The replacement is picked from the current font's name, e.g. "NotoSansJP-Medium"
            // gives fMedium and "NotoSansJP-Bold" gives fBold.
            labels[i].trueTypeFont = GetSuitableFont(labels[i].trueTypeFont.name);
        }
    }

    /// <summary>
    /// 폰트 처리
    /// </summary>
    /// <param name="pRoot"></param>
    public GameObject UpdateUGUIFont(GameObject pRoot)
    {
        UnityEngine.UI.Text[] texts = pRoot.GetComponentsInChildren<UnityEngine.UI.Text>(true);

        for (int i = 0; i < texts.Length; i++)
        {
            // Unity's bool conversion skips Text components that have no font or whose font was
            // destroyed.
            if (texts[i].font)
            {
                texts[i].font = GetSuitableFont(texts[i].font.name);
            }
        }
        // The same root is returned so the call can be chained after a load.
        return pRoot;
    }
    
    /// <summary>
    /// 패쳐/TwoBtn 폰트 교체
    /// </summary>
    public void ChangeFontToAssetBundle()
    {
        // The indicator stays open while both prefabs are loaded and relabelled, and is closed
        // afterwards.
        GAME.GetInstance().OpenIndicator();

        string[] list = { "UI_Patcher", "UI_TwoBtnPopup" };
        foreach (string resourceLabel in list)
        {
            // The prefab assets themselves are changed, so views created from them later use
            // fBold.
            GameObject go = Resources.Load<GameObject>("appBundle/UI/" + resourceLabel);
            UpdateFontForBold(go);
        }
        GAME.GetInstance().CloseIndicator();
    }

    /// <summary>
    /// 폰트 처리(bold)
    /// </summary>
    /// <param name="pRoot"></param>
    public void UpdateFontForBold(GameObject pRoot)
    {
        UILabel[] labels = pRoot.GetComponentsInChildren<UILabel>(true);

        for (int i = 0; i < labels.Length; i++)
        {
            if (null == labels[i])
            {
                continue;
            }
            // Unlike UpdateFontForOnView, every label is forced to fBold, including labels that
            // had no TrueType font.
            labels[i].trueTypeFont = fBold;
        }
    }
}
