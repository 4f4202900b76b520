/*
 * Replaces the material texture of an attached Image with a logo loaded from Resources. In the
 * first scene it picks a language itself, from the Android locale string or Unity's system
 * language, and maps the keys tex_logo_title and tex_logo_content to a Chinese or an English
 * texture name. In other scenes it resolves the key through GameLocalization instead. Every
 * language except the two Chinese variants gets the English texture.
 */
using Game;
using UnityEngine;
using UnityEngine.UI;
using ZenmeNia;

public class SetLogoByLanguage : MonoBehaviour {
    public string key;
    public bool isFirstScene = false;

    bool mStarted = false;

    TallenorLanguage mLanguage;
    /// <summary>
    /// This property can only be set. Setting it loads a Texture at that Resources path into the
    /// Image's material. An empty name, a missing Image or a null material leaves the texture
    /// unchanged.
    /// </summary>
    public string value
    {
        set
        {
            if(!string.IsNullOrEmpty(value)&&GetComponent<Image>()!=null&&GetComponent<Image>().material!=null)
            {
                Material material = GetComponent<Image>().material;
                material.mainTexture = Resources.Load<Texture>(value);
            }
        }
    }

    void Start()
    {
        mStarted = true;   
        if (isFirstScene)
        {
            InitLanguage();
        }
        else
        {
            OnLocalize();
        }
    }

    protected virtual void OnLocalize()
    {
        // Without a key, the Text component's current text is used as the key.
        if(string.IsNullOrEmpty(key))
        {
            Text label = base.GetComponent<Text>();
            if (label != null)
            {
                key = label.text;
            }
        }
        if (!string.IsNullOrEmpty(key))
        {
            value = GameLocalization.Get(key);
        }
    }

    void InitLanguage()
    {
        // English is the default when no branch below matches, on either platform path.
        mLanguage = TallenorLanguage.English;

        if (Application.platform == RuntimePlatform.Android)
        {
            // Prefixes are tested in order, so "zh_TW" fails the zh_CN test, reaches the
            // zh_TW/zh_HK branch, and becomes ChineseTraditional.
            string countryCode = TallenorCommonAndroid.GetCurrentLanguage();
            if(countryCode.StartsWith("zh_CN"))
            {
                mLanguage = TallenorLanguage.ChineseSimplified;
            }
            else if(countryCode.StartsWith("ja"))
            {
                mLanguage = TallenorLanguage.Japanese;
            }
            else if(countryCode.StartsWith("ko"))
            {
                mLanguage = TallenorLanguage.Korean;
            }
            else if(countryCode.StartsWith("zh_TW")||countryCode.StartsWith("zh_HK"))
            {
                mLanguage = TallenorLanguage.ChineseTraditional;
            }else if(countryCode.StartsWith("ru"))
            {
                mLanguage = TallenorLanguage.Russia;
            }else if(countryCode.StartsWith("fr"))
            {
                mLanguage = TallenorLanguage.French;
            }else if(countryCode.StartsWith("it"))
            {
                mLanguage = TallenorLanguage.Italien;
            }else if(countryCode.StartsWith("de"))
            {
                mLanguage = TallenorLanguage.German;
            }
            else if(countryCode.StartsWith("es"))
            {
                mLanguage = TallenorLanguage.Spanish;
            }
            else if(countryCode.StartsWith("pt"))
            {
                mLanguage = TallenorLanguage.Portuguese;
            }
        }
        else
        {
		switch(Application.systemLanguage)
		{
		// The generic Chinese value is treated as Simplified.
		case SystemLanguage.Chinese:
		case SystemLanguage.ChineseSimplified:
			mLanguage = TallenorLanguage.ChineseSimplified;
			break;
		case SystemLanguage.ChineseTraditional:
			mLanguage = TallenorLanguage.ChineseTraditional;
			break;
		case SystemLanguage.Japanese:
			mLanguage = TallenorLanguage.Japanese;
			break;
		case SystemLanguage.Korean:
			mLanguage = TallenorLanguage.Korean;
			break;
		case SystemLanguage.Russian:
			mLanguage = TallenorLanguage.Russia;
			break;
		case SystemLanguage.French:
			mLanguage = TallenorLanguage.French;
			break;
		case SystemLanguage.Italian:
			mLanguage = TallenorLanguage.Italien;
			break;
		case SystemLanguage.German:
			mLanguage = TallenorLanguage.German;
			break;
		case SystemLanguage.Spanish:
			mLanguage = TallenorLanguage.Spanish;
			break;
		case SystemLanguage.Portuguese:
			mLanguage = TallenorLanguage.Portuguese;
			break;
		}
        }

        // Only these two keys are handled; any other key in the first scene leaves the texture as
        // it is.
        if (key == "tex_logo_title")
        {
            switch(mLanguage)
			{
			case TallenorLanguage.ChineseSimplified:
			case TallenorLanguage.ChineseTraditional:
				value = "logo_title_cn";
				break;
			default:
				value = "logo_title_en";
				break;
			}
        }else if(key == "tex_logo_content")
        {
            switch(mLanguage)
			{
			case TallenorLanguage.ChineseSimplified:
			case TallenorLanguage.ChineseTraditional:
				value = "logo_content_cn";
				break;
			default:
				value = "logo_content_en";
				break;
			}
        }
    }
}
