/*
 * Unit tests for building SQL literals in SqlRequest and for the rule that a DateTimeInterval's
 * Begin stays at or before its End.
 */
using System;
using VelroRio.Data;
using VelroRio.DateTimes;
using Xunit;

namespace Tests.VelroRio
{
	public class DataTests
	{
		[Fact]
		public void SqlLiteralsAreQuotedAndEscaped()
		{
			Assert.Equal("'it''s'", SqlRequest.GetString("it's"));
			// By default an empty string becomes NULL. Passing false keeps it as two quotes, while
			// null gives NULL either way.
			Assert.Equal("NULL", SqlRequest.GetString(""));
			Assert.Equal("''", SqlRequest.GetString("", false));
			Assert.Equal("NULL", SqlRequest.GetString(null, false));
			Assert.Equal(" is null", SqlRequest.GetEqualValue(null));
			Assert.Equal("=5", SqlRequest.GetEqualValue("5"));
			Assert.Equal("a&quot;b&quot;''c<BR>", SqlRequest.EscapeForHtml("a<b>'c\n", true));
			// Only the date part decides: day 1 of year 1 at 05:00 still counts as empty.
			Assert.Equal(DBNull.Value, SqlRequest.GetDate(new DateTime(1, 1, 1, 5, 0, 0)));
			Assert.Throws<NullReferenceException>(() => SqlRequest.Escape(null));
		}

		[Fact]
		public void IntervalBeginNeverPassesEnd()
		{
			DateTime day = new DateTime(2020, 5, 1);
			DateTimeInterval interval = new DateTimeInterval(day, day);

			Assert.Throws<Exception>(() => interval.Begin = day.AddDays(1));
			Assert.Equal(day, interval.Begin);

			// End must move first; setting Begin past the current End throws and leaves Begin as
			// it was.
			interval.End = day.AddDays(2);
			interval.Begin = day.AddDays(1);
			Assert.Equal(day.AddDays(1), interval.Begin);
			Assert.Throws<Exception>(() => new DateTimeInterval(day, day.AddDays(-1)));
			Assert.True(DateTimeInterval.IsDateEmpty(DateTime.MinValue));
		}
	}
}
