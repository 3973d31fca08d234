/*
 * Keeps regional formatting data as Unity assets. A kissLocale pairs one kissLocaleInfo with four
 * groups of named string settings, which its constructor prefills with U.S. defaults. A
 * kissLocaleList holds locale infos and finds them by code with a linear scan.
 */
using System.Collections.Generic;
using UnityEngine;

//////////////////////////////////////////////////////////////////////

public class kissLocale : ScriptableObject
{
    public kissLocaleInfo Info;

    public galneZo.kissSettings Numbers = new galneZo.kissSettings();
    public galneZo.kissSettings Currency = new galneZo.kissSettings();
    public galneZo.kissSettings Date = new galneZo.kissSettings();
    public galneZo.kissSettings Time = new galneZo.kissSettings();

    /// <summary>
    /// The defaults are added in the constructor, so each new instance starts with the same keys
    /// and values. Keys are display names, and all values are strings, including the digit counts
    /// and year bounds.
    /// </summary>
    public kissLocale()
    {
        Date.Settings.Add("Date Separator", "/");
        Date.Settings.Add("Short Date", "M/d/yyyy");
        Date.Settings.Add("Long Date", "dddd, MMMM d, yyyy");
        Date.Settings.Add("1st Day of Week", "Sunday");
        Date.Settings.Add("2 Digit Year Start", "1930");
        Date.Settings.Add("2 Digit Year End", "2029");

        Time.Settings.Add("Short Time", "h:mm tt");
        Time.Settings.Add("Long Time", "h:mm:ss tt");
        Time.Settings.Add("AM Symbol", "AM");
        Time.Settings.Add("PM Symbol", "PM");

        Currency.Settings.Add("Currency Symbol", "$");
        Currency.Settings.Add("Positive Currency", "$1.0");
        Currency.Settings.Add("Negative Currency", "($1.0)");
        Currency.Settings.Add("Decimal Symbol", ".");
        Currency.Settings.Add("Digits After Decimal", "2");
        Currency.Settings.Add("1000 Separator Symbol", ",");

        Numbers.Settings.Add("Decimal Symbol", ".");
        Numbers.Settings.Add("Digits After Decimal", "2");
        Numbers.Settings.Add("1000 Separator Symbol", ",");
        Numbers.Settings.Add("Negative Symbol", "-");
        Numbers.Settings.Add("Measurement System", "U.S.");
    }
}

//////////////////////////////////////////////////////////////////////

public class kissLocaleList : ScriptableObject
{
    /// <summary>
    /// Creates the asset through ScriptableObject.CreateInstance and passes it to Initialize before
    /// returning it.
    /// </summary>
    public static kissLocaleList CreateInstance()
    {
        kissLocaleList kLocList = ScriptableObject.CreateInstance<kissLocaleList>();
        Initialize(kLocList);
        return kLocList;
    }

    public static void Initialize(kissLocaleList locList)
    {
    }

    public List<kissLocaleInfo> Locales = new List<kissLocaleInfo>();

    /// <summary>
    /// Returns the index of the first entry whose LocaleCode equals the argument by case-sensitive
    /// ordinal comparison. It returns -1 when none matches or the list is empty; a null argument
    /// matches an entry whose code is null.
    /// </summary>
    public int FindLocaleCodeIndex(string localeCode)
    {
        int c = -1;
        for (int i = 0; i < Locales.Count; i++)
        {
            if (Locales[i].LocaleCode == localeCode)
            {
                c = i;
                break;
            }
        }

        return c;
    }

    /// <summary>
    /// Wraps FindLocaleCodeIndex and returns null instead of -1 when no locale matches.
    /// </summary>
    public kissLocaleInfo FindLocaleCode(string localeCode)
    {
        kissLocaleInfo val = null;
        int idx = FindLocaleCodeIndex(localeCode);

        if (idx != -1)
            val = Locales[idx];

        return val;
    }
}

//////////////////////////////////////////////////////////////////////

[System.Serializable]
public class kissLocaleInfo
{
    public string LocaleCode;
    public string LocaleID;
    public string LangName;
    public string LangCode;
    public string LangSymbol;
    public string LangID;
    public string SubLangName;
    public string SubLangCode;
    public string SubLangSymbol;
    public string SubLangID;
}
