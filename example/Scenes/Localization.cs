// The LocalizationManager object the Menu, level and minigame scenes hold, with its text table:
// column 0 the id, 1 notes, then one column a language in LocalizationManager.ELanguageID order (English first).
using UnityEngine;

public static class Localization
{
    // id, English, Polish; the other languages show the English text.
    static readonly string[][] s_Rows =
    {
        new[] { "CK1_005", "Learn more", "Dowiedz się więcej" },
        new[] { "CK1_007", ".: WINTER PLAY", ".: ZIMOWA GRA" },
        new[] { "CK1_MENU_PLAY", ".: PLAY", ".: GRAJ" },
        new[] { "CK1_MENU_SCORES", ".: HIGHSCORES", ".: WYNIKI" },
        new[] { "CK1_MENU_NEWS", ".: NEWS", ".: NOWOŚCI" },
        new[] { "CK1_MENU_CK3", ".: CAN KNOCKDOWN 3", ".: CAN KNOCKDOWN 3" },
        new[] { "CK1_MENU_BUY", ".: BUY EXTRA STUFF", ".: KUP DODATKOWE RZECZY" },
        new[] { "CK1_038", "Friend to beat", "Przyjaciel do pokonania" },
        new[] { "CK1_039", "I scored {0} points in Can Knockdown{1}!", "Zdobyłem {0} punktów w Can Knockdown{1}!" },
        new[] { "CK1_040", "Beat my score!", "Pobij mój wynik!" },
        new[] { "CK1_SYS_006a", "Score will be sent when online", "Wynik zostanie wysłany po połączeniu" },
        new[] { "CK1_SYS_010", "No internet connection", "Brak połączenia z internetem" },
        new[] { "ID_PERM_OK", "OK", "OK" },
        new[] { "ID_PERM_CANCEL", "Cancel", "Anuluj" },
        new[] { "ID_PERM_SYSTEM", "You can allow it in the system settings.", "Możesz na to zezwolić w ustawieniach systemu." },
        new[] { "ID_PERM_STORAGE_TITLE", "Storage", "Pamięć" },
        new[] { "ID_PERM_SSHOT_DESC", "Storage access is needed to share a screenshot.", "Dostęp do pamięci jest potrzebny, by udostępnić zrzut ekranu." },
    };

    /// <summary>
    /// A null parent makes the LocalizationManager a root object; the Loader, Menu and level
    /// builders each call Add.
    /// </summary>
    public static LocalizationManager Add(Transform parent = null)
    {
        // The array holds every ELanguageID value in declaration order; index 0 gets no text
        // column and no LanguageData.
        var langs = (LocalizationManager.ELanguageID[])System.Enum.GetValues(typeof(LocalizationManager.ELanguageID));
        var text = new LocalizationManager.Row[s_Rows.Length];
        for (int i = 0; i < s_Rows.Length; i++)
        {
            // Each row has langs.Length + 1 columns: column 0 is the id, column 1 is empty notes,
            // and language langs[l] fills column l + 1 for l from 1, so the languages occupy
            // columns 2 to langs.Length.
            var cols = new string[langs.Length + 1];
            cols[0] = s_Rows[i][0]; cols[1] = "";
            // POLISH takes the third entry of a row, and every other language takes the second,
            // the English text.
            for (int l = 1; l < langs.Length; l++)
                cols[l + 1] = langs[l] == LocalizationManager.ELanguageID.POLISH ? s_Rows[i][2] : s_Rows[i][1];
            text[i] = new LocalizationManager.Row { _Columns = cols };
        }
        // There is one LanguageData for each language from index 1, each with a blank font and one
        // texture page named after the language.
        var data = new LocalizationManager.LanguageData[langs.Length - 1];
        for (int l = 1; l < langs.Length; l++)
            data[l - 1] = new LocalizationManager.LanguageData { _LanguageID = langs[l], _Font = new Font { name = "font_" + langs[l] }, _TexturePage = new Texture[] { Kit.Tex("font_page_" + langs[l]) } };
        // The menu logo, one texture a language column (column 0 the notes).
        Texture logoEn = Kit.Tex("logo_en"), logoPl = Kit.Tex("logo_pl");
        // The logo row maps every enum value, index 0 included, so column l holds langs[l]'s logo:
        // the Polish one for POLISH and the English one for all the rest.
        var logo = new LocalizationManager.TextureRow { _TextID = "CK1_LOGO", _Columns = System.Array.ConvertAll(langs, l => l == LocalizationManager.ELanguageID.POLISH ? logoPl : logoEn) };
        return Kit.Obj("LocalizationManager", parent).Add<LocalizationManager>(m =>
        {
            m._Text = text; m._LanguagesData = data; m._TextureText = new[] { logo };
        });
    }
}
