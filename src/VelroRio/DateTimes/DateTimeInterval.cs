/*
 * Holds a begin/end pair that is kept in order: the constructor and both setters check that begin
 * is not after end and otherwise throw with both dates in the message, while IsDateEmpty treats
 * the first day of year 1 as no date.
 */
using System;
using System.Windows.Forms;

namespace VelroRio.DateTimes
{
	public class DateTimeInterval
	{
		private DateTime _Begin;
		private DateTime _End;
		#region Static Parameters
		public static bool IsDateEmpty(DateTime d)
		{
			if (d.Day == 1 && d.Month == 1 && d.Year == 1)
				return true;
			else
				return false;
		}
		#endregion
		#region Properties
		public DateTime Begin
		{
			get {return _Begin;}
			set
			{
				// Each setter checks the new value against the other bound, so moving an interval
				// to a later range needs End set before Begin; setting Begin first past the old
				// End throws.
				if (IsValid(value,_End))
					_Begin = value;
				else
					throw new Exception(GetErrorMessage("Error during set Begin property.", value, _End));
			}
		}
		public DateTime End
		{
			get {return _End;}
			set
			{
				if (IsValid(_Begin,value))
					_End = value;
				else
					throw new Exception(GetErrorMessage("Error during set End property.", _Begin,value));
			}
		}
			#endregion
		#region Constructor
		public DateTimeInterval(DateTime begin, DateTime end)
		{
			if (IsValid(begin,end))
			{
				_Begin = begin;
				_End = end;
			}
			else
				throw new Exception(GetErrorMessage("Error during initialization.",begin,end));
		}
		#endregion
		#region Internal Functions
		private bool IsValid(DateTime begin, DateTime end)
		{
			try
			{
				// Equal dates pass, so a zero-length interval is allowed.
				if (begin > end)
					return false;
				else 
					return true;
			}
			catch
			{
				return false;
			}
		}
		private string GetErrorMessage(string message, DateTime begin, DateTime end)
		{
			return "\n" +
				message + "\n" +
				"Begin date: " + begin.ToString() + " " + "\n"
				+ "End date: " + end.ToString() + " " + "\n";
		}
		#endregion
	}
}
