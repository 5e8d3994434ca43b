/*
 * Turns a user's search text into an SQL WHERE fragment. The static helpers classify the text: a
 * single "..", as in "start..end", marks a range, and a numeric or date conversion picks the type.
 * An item built from a type and a template clause then has BuildWhere replace the placeholder
 * tokens in that template with literals. The replacement is plain text substitution, so the
 * template must contain @Key, or @KeyStart and @KeyEnd, spelled exactly.
 */
using System;
using Dataset.CommonLib.Data.Firebird;

namespace Dataset.CommonLib.Data.Firebird
{
  public enum Tcl_SearchFilterType
  {
    String,
    Numeric,
    Date,
    StringRange,
    NumericRange,
    DateRange 
  }

  public class Tcl_SearchFilterItem
  {
    protected Tcl_SearchFilterType _FilterType;
    protected string _WhereClause = "";

    public string OrderBy = "";

    private string _FilterParam1 = "@Key";
    private string _FilterParam2 = "";

    public Tcl_SearchFilterItem(Tcl_SearchFilterType filterType, string SqlWhereClause)
    {
      // Trim runs before the emptiness test, so a null clause throws NullReferenceException
      // instead of this message, and an all-whitespace clause is rejected.
      if (string.IsNullOrEmpty( SqlWhereClause.Trim() ))
        throw new Exception("sqlWhereClause cannot be empty");
      _FilterType = filterType;
      _WhereClause = SqlWhereClause;

      if (FilterType == Tcl_SearchFilterType.DateRange ||
          FilterType == Tcl_SearchFilterType.NumericRange ||
          FilterType == Tcl_SearchFilterType.StringRange)
      {
        _FilterParam1 = "@KeyStart";
        _FilterParam2 = "@KeyEnd";
      }

    }

    /// <summary>
    /// ParamName and ParamNameStartRange read and write the same field, so a change through one is
    /// seen through the other.
    /// </summary>
    protected string ParamName
    {
      get { return this._FilterParam1; }
      set { this._FilterParam1 = value; }
    }

    protected string ParamNameStartRange
    {
      get { return this._FilterParam1; }
      set { this._FilterParam1 = value; }
    }

    protected string ParamNameEndRange
    {
      get { return this._FilterParam2; }
      set { this._FilterParam2 = value; }
    }

    public string WhereClause
    {
      get { return this._WhereClause; }
    }

    public Tcl_SearchFilterType FilterType
    {
      get { return this._FilterType; }
    }

    /// <summary>
    /// Splitting on '.' gives exactly three parts only when the text has one "..", as in "10..20",
    /// which becomes "10", "" and "20". The accepted forms are start..end, start.. and ..end. Text
    /// such as "..", "1.5" or "1.2.3" returns false.
    /// </summary>
    public static bool IsRanged(string FilterText)
    {
      bool result = false;

      string[] arr = FilterText.Split('.');

      if (arr.Length == 3)
      {
        // start..end
        if (!string.IsNullOrEmpty(arr[0]) && string.IsNullOrEmpty(arr[1]) && !string.IsNullOrEmpty(arr[2]))
          result = true;
      
        // start..
        if (!string.IsNullOrEmpty(arr[0]) && string.IsNullOrEmpty(arr[1]) && string.IsNullOrEmpty(arr[2]))
          result = true;

        // ..end
        if (string.IsNullOrEmpty(arr[0]) && string.IsNullOrEmpty(arr[1]) && !string.IsNullOrEmpty(arr[2]))
          result = true;
      }
        
      return result;
    }

    /// <summary>
    /// Returns the text before the first dot, or the whole text when there is no dot; for "..20" it
    /// returns an empty string.
    /// </summary>
    public static string GetStartRange(string FilterText)
    {
      string result = "";

      string[] arr = FilterText.Split('.');

      if (arr.Length > 0)
        result = arr[0];

      return result;      
    }

    /// <summary>
    /// Returns the text after the last dot, so "10.." gives an empty end and "..20" gives "20".
    /// </summary>
    public static string GetEndRange(string FilterText)
    {
      string result = "";

      string[] arr = FilterText.Split('.');

      if (arr.Length > 0)
        result = arr[arr.Length - 1];

      return result;
    }

    /// <summary>
    /// Ranges default to StringRange. They become NumericRange when the start converts to a
    /// non-zero int and the end is empty or non-zero, or when the start is empty and the end is
    /// non-zero. Because &amp;&amp; binds tighter than ||, these are two alternatives. The date
    /// test runs afterwards and overrides the numeric result. A start that converts to 0, as in
    /// "0..10", is not counted as numeric. Plain text follows the same order: String, then Numeric
    /// if the value is non-zero, then Date if it converts.
    /// </summary>
    public static Tcl_SearchFilterType GetType(string FilterText)
    {
      Tcl_SearchFilterType result = Tcl_SearchFilterType.String;

      if (IsRanged(FilterText))
      {
        int ivalue = cl_Utils.ToInt(GetStartRange(FilterText));
        DateTime dtvalue = cl_Utils.ToDateTime(GetStartRange(FilterText));

        result = Tcl_SearchFilterType.StringRange;
        if (ivalue != 0 &&
            (string.IsNullOrEmpty(GetEndRange(FilterText)) ||
             cl_Utils.ToInt(GetEndRange(FilterText)) != 0) ||
            (string.IsNullOrEmpty(GetStartRange(FilterText)) &&
             cl_Utils.ToInt(GetEndRange(FilterText)) != 0))
        {
          result = Tcl_SearchFilterType.NumericRange;
        }

        if (dtvalue != DateTime.MinValue &&
            (string.IsNullOrEmpty(GetEndRange(FilterText)) ||
             cl_Utils.ToDateTime(GetEndRange(FilterText)) != DateTime.MinValue) ||
             (string.IsNullOrEmpty(GetStartRange(FilterText)) &&
             cl_Utils.ToDateTime(GetEndRange(FilterText)) != DateTime.MinValue))
        {
          result = Tcl_SearchFilterType.DateRange;
        }
      }
      else
      {
        int ivalue = cl_Utils.ToInt(FilterText);
        double dvalue = cl_Utils.ToDouble(FilterText);
        DateTime dtvalue = cl_Utils.ToDateTime(FilterText);

        if (ivalue != 0)
          result = Tcl_SearchFilterType.Numeric;
        
        if (dtvalue != DateTime.MinValue)
          result = Tcl_SearchFilterType.Date;
      }

      return result;
    }

    /// <summary>
    /// For String, each space becomes % and the text is wrapped in %, so "mario rossi" becomes
    /// %mario%rossi% before quoting. Numeric values go in unquoted, while dates and string ranges
    /// are quoted.
    /// </summary>
    public string BuildWhere(string FilterText)
    {
      string result = "";
      string temp = "";
      string temp2 = "";

      switch (FilterType)
      {
        case Tcl_SearchFilterType.String:
          temp = cl_Utils.ToString(FilterText).Replace(' ', '%');
          temp = temp.Replace(' ', '%');          
          if (!temp.StartsWith("%")) temp = "%" + temp;
          if (!temp.EndsWith("%"))  temp = temp + "%";
          result = WhereClause.Replace(ParamName, cl_Utils.QuotedStr(temp) ); 
          break;
        case Tcl_SearchFilterType.Numeric:
          temp = cl_Utils.ToInt(FilterText).ToString();
          result = WhereClause.Replace(ParamName, temp);
          break;
        case Tcl_SearchFilterType.Date:
          temp = cl_IBUtils.DateToSQL(cl_Utils.ToDateTime(FilterText));
          result = WhereClause.Replace(ParamName, cl_Utils.QuotedStr(temp) );
          break;
        case Tcl_SearchFilterType.StringRange:
          temp = cl_Utils.ToString(GetStartRange(FilterText));
          temp2 = cl_Utils.ToString(GetEndRange(FilterText));
          // Appending '{', which follows letters and digits in character-code order, lets values
          // that begin with the end text fall inside the range; for example, ROSSIANO sorts below
          // ROSSI{.
          temp2 = temp2 + '{';
          result = WhereClause.Replace(ParamNameStartRange, cl_Utils.QuotedStr(temp));
          result = result.Replace(ParamNameEndRange, cl_Utils.QuotedStr(temp2));
          break;
        case Tcl_SearchFilterType.NumericRange:
          temp = cl_Utils.ToInt(GetStartRange(FilterText)).ToString();
          temp2 = cl_Utils.ToInt(GetEndRange(FilterText)).ToString();
          // An end that converts to 0, such as the empty end of "10..", becomes 999999999, leaving
          // the range open upward.
          if (temp2 == "0")
            temp2 = "999999999";
          result = WhereClause.Replace(ParamNameStartRange, temp);
          result = result.Replace(ParamNameEndRange, temp2);
          break;
        case Tcl_SearchFilterType.DateRange:
          temp = cl_IBUtils.DateToSQL(cl_Utils.ToDateTime(GetStartRange(FilterText)));
          temp2 = cl_IBUtils.DateToSQL(cl_Utils.ToDateTime(GetEndRange(FilterText)));
          // An empty or unconvertible end date is replaced by DateTime.MaxValue, so "start.."
          // matches every later date.
          if ( cl_Utils.ToDateTime(GetEndRange(FilterText)) == DateTime.MinValue)
            temp2 = cl_IBUtils.DateToSQL( DateTime.MaxValue ) ;

          result = WhereClause.Replace(ParamNameStartRange, cl_Utils.QuotedStr(temp));
          result = result.Replace(ParamNameEndRange, cl_Utils.QuotedStr(temp2));
         break;        
      }

      return result;
    }

  }
}
