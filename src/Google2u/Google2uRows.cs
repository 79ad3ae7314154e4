/*
 * Holds one row of a localization table as 28 whitespace-trimmed strings: three leading columns
 * followed by one column per language code. The constructor fills every field once, and the row
 * then exposes the same values three ways: by zero-based position through the indexer and
 * GetStringDataByIndex, by column name through GetStringData, and all together through ToString.
 * The position order, the name switch, the static name-to-position table and the ToString order
 * all follow the same column sequence, so adding or moving a column means editing each of them and
 * the Length count together.
 */
using System;
using System.Collections.Generic;

namespace Google2u{
/// <summary>
/// Serializable with public fields, so every column value is stored as a plain field.
/// </summary>
[Serializable]
public class LocalizationTableRow : IGoogle2uRow
{
    /// <summary>
    /// Field order here matches the column positions 0 through 27 used by GetStringDataByIndex,
    /// starting with _Section at 0 and ending with _sv at 27.
    /// </summary>
    public string _Section;
    public string _Sprites;
    public string _Replacements;
    public string _test;
    public string _en;
    public string _de;
    public string _ar;
    public string _bg;
    public string _zhTW;
    public string _zhCN;
    public string _cs;
    public string _da;
    public string _nl;
    public string _fi;
    public string _fr;
    public string _hu;
    public string _id;
    public string _ga;
    public string _it;
    public string _ja;
    public string _ko;
    public string _no;
    public string _pl;
    public string _pt;
    public string _ro;
    public string _ru;
    public string _es;
    public string _sv;

    /// <summary>
    /// Takes one argument per column in position order, plus a leading identifier argument that no
    /// field receives. Each column argument must be non-null, because Trim is called on it and a
    /// null argument throws NullReferenceException before the row is built.
    /// </summary>
    public LocalizationTableRow( string __GOOGLEFU_ID, string __Section, string __Sprites, string __Replacements, string __test, string __en, string __de, string __ar, string __bg, string __zhTW, string __zhCN, string __cs, string __da, string __nl, string __fi, string __fr, string __hu, string __id, string __ga, string __it, string __ja, string __ko, string __no, string __pl, string __pt, string __ro, string __ru, string __es, string __sv )
    {
        // Trim strips leading and trailing whitespace, so a cell read as "  Hello " is stored as
        // "Hello" and all lookups return the trimmed text.
        _Section = __Section.Trim();
        _Sprites = __Sprites.Trim();
        _Replacements = __Replacements.Trim();
        _test = __test.Trim();
        _en = __en.Trim();
        _de = __de.Trim();
        _ar = __ar.Trim();
        _bg = __bg.Trim();
        _zhTW = __zhTW.Trim();
        _zhCN = __zhCN.Trim();
        _cs = __cs.Trim();
        _da = __da.Trim();
        _nl = __nl.Trim();
        _fi = __fi.Trim();
        _fr = __fr.Trim();
        _hu = __hu.Trim();
        _id = __id.Trim();
        _ga = __ga.Trim();
        _it = __it.Trim();
        _ja = __ja.Trim();
        _ko = __ko.Trim();
        _no = __no.Trim();
        _pl = __pl.Trim();
        _pt = __pt.Trim();
        _ro = __ro.Trim();
        _ru = __ru.Trim();
        _es = __es.Trim();
        _sv = __sv.Trim();
    }

    /// <summary>
    /// Fixed at 28, one per column field, so valid indexes for the indexer run from 0 to 27.
    /// </summary>
    public int Length
    {
        get { return 28; }
    }

    /// <summary>
    /// Read-only and delegates to GetStringDataByIndex, so an out-of-range index returns an empty
    /// string rather than throwing.
    /// </summary>
    public string this[int i]
    {
        get { return GetStringDataByIndex( i ); }
    }

    /// <summary>
    /// Maps a position to its field through the switch below; for example, index 4 returns _en and
    /// index 27 returns _sv.
    /// </summary>
    public string GetStringDataByIndex( int index )
    {
        string outData = string.Empty;
        // There is no default case, so a negative index or one of 28 or above leaves outData as
        // string.Empty and the method returns that.
        switch( index )
        {
            case 0:
                // Calling ToString on a string returns the same string, so each case returns the
                // stored trimmed value unchanged.
                outData = _Section.ToString();
                break;
            case 1:
                outData = _Sprites.ToString();
                break;
            case 2:
                outData = _Replacements.ToString();
                break;
            case 3:
                outData = _test.ToString();
                break;
            case 4:
                outData = _en.ToString();
                break;
            case 5:
                outData = _de.ToString();
                break;
            case 6:
                outData = _ar.ToString();
                break;
            case 7:
                outData = _bg.ToString();
                break;
            case 8:
                outData = _zhTW.ToString();
                break;
            case 9:
                outData = _zhCN.ToString();
                break;
            case 10:
                outData = _cs.ToString();
                break;
            case 11:
                outData = _da.ToString();
                break;
            case 12:
                outData = _nl.ToString();
                break;
            case 13:
                outData = _fi.ToString();
                break;
            case 14:
                outData = _fr.ToString();
                break;
            case 15:
                outData = _hu.ToString();
                break;
            case 16:
                outData = _id.ToString();
                break;
            case 17:
                outData = _ga.ToString();
                break;
            case 18:
                outData = _it.ToString();
                break;
            case 19:
                outData = _ja.ToString();
                break;
            case 20:
                outData = _ko.ToString();
                break;
            case 21:
                outData = _no.ToString();
                break;
            case 22:
                outData = _pl.ToString();
                break;
            case 23:
                outData = _pt.ToString();
                break;
            case 24:
                outData = _ro.ToString();
                break;
            case 25:
                outData = _ru.ToString();
                break;
            case 26:
                outData = _es.ToString();
                break;
            case 27:
                outData = _sv.ToString();
                break;
        }
        return outData;
    }

    /// <summary>
    /// Looks a column up by its header name, which must match the case text exactly; for example,
    /// "zhCN" returns _zhCN but "ZHCN" or "en " matches nothing.
    /// </summary>
    public string GetStringData( string colID)
    {
        string outData = string.Empty;
        // C# string switches compare ordinally and case-sensitively. A null colID matches no case,
        // so an unknown or null name falls through with outData still empty.
        switch( colID )
        {
            case "Section":
                outData = _Section.ToString();
                break;
            case "Sprites":
                outData = _Sprites.ToString();
                break;
            case "Replacements":
                outData = _Replacements.ToString();
                break;
            case "test":
                outData = _test.ToString();
                break;
            case "en":
                outData = _en.ToString();
                break;
            case "de":
                outData = _de.ToString();
                break;
            case "ar":
                outData = _ar.ToString();
                break;
            case "bg":
                outData = _bg.ToString();
                break;
            case "zhTW":
                outData = _zhTW.ToString();
                break;
            case "zhCN":
                outData = _zhCN.ToString();
                break;
            case "cs":
                outData = _cs.ToString();
                break;
            case "da":
                outData = _da.ToString();
                break;
            case "nl":
                outData = _nl.ToString();
                break;
            case "fi":
                outData = _fi.ToString();
                break;
            case "fr":
                outData = _fr.ToString();
                break;
            case "hu":
                outData = _hu.ToString();
                break;
            case "id":
                outData = _id.ToString();
                break;
            case "ga":
                outData = _ga.ToString();
                break;
            case "it":
                outData = _it.ToString();
                break;
            case "ja":
                outData = _ja.ToString();
                break;
            case "ko":
                outData = _ko.ToString();
                break;
            case "no":
                outData = _no.ToString();
                break;
            case "pl":
                outData = _pl.ToString();
                break;
            case "pt":
                outData = _pt.ToString();
                break;
            case "ro":
                outData = _ro.ToString();
                break;
            case "ru":
                outData = _ru.ToString();
                break;
            case "es":
                outData = _es.ToString();
                break;
            case "sv":
                outData = _sv.ToString();
                break;
        }
        // Empty is returned both for an unmatched name and for a column whose cell was blank, so
        // callers cannot tell the two apart from the result alone.
        return outData;
    }

    /// <summary>
    /// Static and shared by all rows. It pairs each column name with the same position
    /// GetStringDataByIndex uses for it, so "en" maps to 4 and "sv" to 27. Duplicate keys in the
    /// initializer would throw when the type is first initialized.
    /// </summary>
    static Dictionary<string,int> tw = new Dictionary<string, int>()
    {
        { "Section", 0 },
        { "Sprites", 1 },
        { "Replacements", 2 },
        { "test", 3 },
        { "en", 4 },
        { "de", 5 },
        { "ar", 6 },
        { "bg", 7 },
        { "zhTW", 8 },
        { "zhCN", 9 },
        { "cs", 10 },
        { "da", 11 },
        { "nl", 12 },
        { "fi", 13 },
        { "fr", 14 },
        { "hu", 15 },
        { "id", 16 },
        { "ga", 17 },
        { "it", 18 },
        { "ja", 19 },
        { "ko", 20 },
        { "no", 21 },
        { "pl", 22 },
        { "pt", 23 },
        { "ro", 24 },
        { "ru", 25 },
        { "es", 26 },
        { "sv", 27 }
    };


    /// <summary>
    /// Builds a single line listing every column in position order as "{name : value} ", each entry
    /// ending in one space. A row with Section "Menu" and an empty Sprites cell begins "{Section :
    /// Menu} {Sprites : } ".
    /// </summary>
    public override string ToString()
    {
        string s = string.Empty;
        // Each of the 28 steps concatenates onto s, producing a new string every time; the result
        // keeps a trailing space after the last entry.
        s += "{Section : " + _Section.ToString() + "} ";
        s += "{Sprites : " + _Sprites.ToString() + "} ";
        s += "{Replacements : " + _Replacements.ToString() + "} ";
        s += "{test : " + _test.ToString() + "} ";
        s += "{en : " + _en.ToString() + "} ";
        s += "{de : " + _de.ToString() + "} ";
        s += "{ar : " + _ar.ToString() + "} ";
        s += "{bg : " + _bg.ToString() + "} ";
        s += "{zhTW : " + _zhTW.ToString() + "} ";
        s += "{zhCN : " + _zhCN.ToString() + "} ";
        s += "{cs : " + _cs.ToString() + "} ";
        s += "{da : " + _da.ToString() + "} ";
        s += "{nl : " + _nl.ToString() + "} ";
        s += "{fi : " + _fi.ToString() + "} ";
        s += "{fr : " + _fr.ToString() + "} ";
        s += "{hu : " + _hu.ToString() + "} ";
        s += "{id : " + _id.ToString() + "} ";
        s += "{ga : " + _ga.ToString() + "} ";
        s += "{it : " + _it.ToString() + "} ";
        s += "{ja : " + _ja.ToString() + "} ";
        s += "{ko : " + _ko.ToString() + "} ";
        s += "{no : " + _no.ToString() + "} ";
        s += "{pl : " + _pl.ToString() + "} ";
        s += "{pt : " + _pt.ToString() + "} ";
        s += "{ro : " + _ro.ToString() + "} ";
        s += "{ru : " + _ru.ToString() + "} ";
        s += "{es : " + _es.ToString() + "} ";
        s += "{sv : " + _sv.ToString() + "} ";
        // Returns the full text, including every empty column, so the output always has exactly 28
        // braced entries.
        return s;
    }

}

}
