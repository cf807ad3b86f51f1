/*
 * Builds SQL literal text and HTML-safe text from strings: GetString quotes a value after doubling
 * its single quotes and turns null into NULL, GetDate maps an empty date to DBNull, and
 * GetEqualValue forms an equality or "is null" test.
 */
namespace VelroRio.Data
{
	public static class SqlRequest
	{
		public static string Escape(string sqlCode)
		{
			// Doubling each quote keeps it inside the literal, so O'Brien becomes O''Brien; a null
			// argument throws here.
			sqlCode = sqlCode.Replace("'", "''");			
			return sqlCode;
		}

		public static string GetString(string sqlCode, bool emptyStringIsNull)
		{
			if (sqlCode == null)
				return "NULL";
			// An empty string gives NULL when emptyStringIsNull is set and '' otherwise; the
			// one-argument GetString passes true and so yields NULL for "".
			if (sqlCode == "")
				if (emptyStringIsNull)
					return "NULL";
			if (sqlCode == "")
				return "''";

			return "'" + Escape(sqlCode) + "'";
		}

		public static string GetString(string sqlCode)
		{
			return GetString(sqlCode, true);
		}

		public static object GetDate(System.DateTime d)
		{
			// Only the date part is checked, so DateTime.MinValue and any time on the first day of
			// year 1 count as empty.
			if (DateTimes.DateTimeInterval.IsDateEmpty(d))
				return System.DBNull.Value;
			else
				return d;
		}

		public static string EscapeForHtml(string sqlCode)
		{
			// Замена "'" на "''"
			sqlCode = SqlRequest.Escape(sqlCode);

			sqlCode = sqlCode.Replace("ё", "е");
			sqlCode = sqlCode.Replace("Ё", "Е");

			// Angle brackets become double quotes, and all double quotes then become &quot;, so
			// a<b>'c comes out as a&quot;b&quot;''c.
			sqlCode = sqlCode.Replace("<", "\"");
			sqlCode = sqlCode.Replace(">", "\"");
			sqlCode = sqlCode.Replace("\"", "&quot;");

			
			sqlCode = sqlCode.Replace("<", "&lt;");
			sqlCode = sqlCode.Replace(">", "&gt;");
			return sqlCode;
		}

		public static string EscapeForHtml(string sqlCode, bool NewLineToBR)
		{
			sqlCode = EscapeForHtml(sqlCode);

			//-------------------------------------------
			//Символ новой строки в BR
			if (NewLineToBR)
				sqlCode = sqlCode.Replace("\n", "<BR>");
			//-------------------------------------------
			return sqlCode;
		}

		public static string GetEqualValue(string value)
		{
			// Both a null reference and the text "null" give " is null"; any other value is
			// appended after "=" as given, so "5" gives "=5".
			if (value == "null" || value == null)
				return " is null";

			return "=" + value;
		}
	}
}
