/*
 * Holds a culture entry as a display name plus an extension and orders entries by name. Equality
 * and the ordering operators compare only Name, and CompareTo builds on them, so sorting a list of
 * entries rests on the > operator.
 */
using System;

namespace ValtaNo.TooltipEditor
{
	internal class TipCultureInfo : IComparable
	{
		public string Name
		{
			get
			{
				return this._name;
			}
			set
			{
				this._name = value;
			}
		}

		public string Extension
		{
			get
			{
				return this._ext;
			}
			set
			{
				this._ext = value;
			}
		}

		private string _name = string.Empty;

		private string _ext = string.Empty;

		public TipCultureInfo(string name, string extension)
		{
			this._name = name;
			this._ext = extension;
		}

		public override string ToString()
		{
			return this._name;
		}

		/// <summary>
		/// Sorts both names with Array.Sort's default string comparison and reports whether ci1
		/// comes first; for "de" and "en", "de" &gt; "en" is true. Equal names also yield true.
		/// </summary>
		public static bool operator >(TipCultureInfo ci1, TipCultureInfo ci2)
		{
			string[] array = new string[]
			{
				ci1.ToString(),
				ci2.ToString()
			};
			Array.Sort(array);
			return array[0] == ci1.ToString();
		}

		/// <summary>
		/// Equal names give false here, since &gt; is true for them.
		/// </summary>
		public static bool operator <(TipCultureInfo ci1, TipCultureInfo ci2)
		{
			return !(ci1 > ci2);
		}

		public static bool operator >=(TipCultureInfo ci1, TipCultureInfo ci2)
		{
			return ci1 > ci2 || ci1 == ci2;
		}

		public static bool operator <=(TipCultureInfo ci1, TipCultureInfo ci2)
		{
			return ci1 < ci2 || ci1 == ci2;
		}

		public static bool operator ==(TipCultureInfo ci1, TipCultureInfo ci2)
		{
			return ci1.ToString() == ci2.ToString();
		}

		public static bool operator !=(TipCultureInfo ci1, TipCultureInfo ci2)
		{
			return !(ci1 == ci2);
		}

		public override bool Equals(object obj)
		{
			// True when obj is a string equal to Name, or a culture of the same name, so that the
			// culture box finds its items.
			return this.ToString().Equals(obj) || (obj is TipCultureInfo && this == (TipCultureInfo)obj);
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		/// <summary>
		/// Returns 1 when this name sorts first, so "de" compared with "en" gives 1; any argument
		/// that is not an entry throws ArgumentException.
		/// </summary>
		public int CompareTo(object obj)
		{
			if (obj is TipCultureInfo)
			{
				TipCultureInfo tipCultureInfo = (TipCultureInfo)obj;
				if (this == tipCultureInfo)
				{
					return 0;
				}
				if (this > tipCultureInfo)
				{
					return 1;
				}
				if (this < tipCultureInfo)
				{
					return -1;
				}
				return 0;
			}
			throw new ArgumentException();
		}
	}
}
