/*
 * Holds shared language, font and material slots. Most methods are empty, translate returns its
 * input unchanged, and messageTranslate looks the text up through the static LMan.
 */
using UnityEngine;
using UnityEngine.UI;

public class SelectLanguage: MonoBehaviour {
    
    public string languageFile;
    static private Text[] tempLabelUI;
    static private string[] permanentLabel;
    public static Language LMan;
    static private string currentLang;
    private string lang;
    public static int length;
    public static Font rus;
    public static Font eng;
    public static Font esp;
    public static Material rusM;
    public static Material engM;
    public static Material espM;
    public bool Init() 
    {
        // Reports success without doing any work.
        return true;
    }
    public void findStaticText() 
    {
    }
    public void chooseLanguage (GameObject g) 
    {
    }
    public static void changeLanguage () 
    {
    }
    public static string translate(string text) 
    {
        return text;
    }
    public static string messageTranslate(string text)
     {
        // LMan must be assigned first; nothing in this class sets it.
        return LMan.getString(text);
    }
    public static void changeFont(Text t) 
    {
    }
    public void changeFont() 
    {
    }
}
