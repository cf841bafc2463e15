/*
 * On Awake, reads the saved language index from PrefsContainer and applies it both to matchData
 * and to the SmartLocalization LanguageManager.
 */
using UnityEngine;
using SmartLocalization;

public class languageLoader : MonoBehaviour
{
    private void Awake()
    {
		
        int value = Singleton<PrefsContainer>.Instance.GetInt("language", -1);
        // A missing preference (-1) falls back to index 0, English.
        if(value == -1){
            value = 0;
        }

        // Index mapping: 0 en, 1 es, 2 pt, 3 pl, 4 fr, 5 de, 6 ja, 7 zh-CHS, 8 zh-CHT, 9 ru. Any
        // other value changes nothing and leaves whatever language was already set.
        if(value == 1){
			Singleton<matchData>.Instance.language = matchData.Language.es;
			LanguageManager.Instance.ChangeLanguage("es");
		}
        else if(value == 5){
			Singleton<matchData>.Instance.language = matchData.Language.de;
			LanguageManager.Instance.ChangeLanguage("de");
		}
		else if(value == 0){
			Singleton<matchData>.Instance.language = matchData.Language.en;
			LanguageManager.Instance.ChangeLanguage("en");}
        else if(value == 4){
			Singleton<matchData>.Instance.language = matchData.Language.fr;
			LanguageManager.Instance.ChangeLanguage("fr");
		}
        else if (value == 3) {
            Singleton<matchData>.Instance.language = matchData.Language.pl;
			LanguageManager.Instance.ChangeLanguage("pl");
        }
		else if(value == 2){
			Singleton<matchData>.Instance.language = matchData.Language.pt;
			LanguageManager.Instance.ChangeLanguage("pt");
		}
		else if (value == 6) {
            Singleton<matchData>.Instance.language = matchData.Language.ja;
			LanguageManager.Instance.ChangeLanguage("ja");
        }
		else if (value == 7) {
            Singleton<matchData>.Instance.language = matchData.Language.zh_CHS;
			LanguageManager.Instance.ChangeLanguage("zh-CHS");
        }
		else if (value == 8) {
            Singleton<matchData>.Instance.language = matchData.Language.zh_CHT;
			LanguageManager.Instance.ChangeLanguage("zh-CHT");
        }
		else if (value == 9) {
            Singleton<matchData>.Instance.language = matchData.Language.ru;
			LanguageManager.Instance.ChangeLanguage("ru");
        }
    }
}
