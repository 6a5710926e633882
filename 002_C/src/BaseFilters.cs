using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace VeldaTro.Britenix.Portable.Library
{
	/// <summary>
	/// Lists of Base-Filters
	/// </summary>
	[System.Runtime.Serialization.DataContract]
	[System.ServiceModel.XmlSerializerFormat]
	[SerializableAttribute]
	public class BaseFilterCollection : List<BaseFilter>
	{
		/*---------------------------------------------------------------------------------------------------*/

		/// <summary>
		/// Add a new Filter Base item 
		/// </summary>
		public BaseFilterCollection()
			: base()
		{
			// constructor deliberately left empty
		}

		/// <summary>
		/// Clone a Filter Base-Collection
		/// </summary>
		/// <returns></returns>
		public BaseFilterCollection Clone()
		{
			BaseFilterCollection newColl = new BaseFilterCollection();

			foreach (BaseFilter item in this)
			{
				newColl.Add(item.Clone());
			}

			return newColl;
		}

		/// <summary>
		/// Clone Base-Filter Collection, but exclude response filters
		/// </summary>
		/// <returns></returns>
		public BaseFilterCollection CloneExcludeResponseFilters()
		{
			BaseFilterCollection newColl = new BaseFilterCollection();

			foreach (BaseFilter item in this)
			{
				// Responses and NotResponses are dropped; every other filter type is cloned.
				if (item.FilterType != FilterTypes.Responses && item.FilterType != FilterTypes.NotResponses)
				{
					newColl.Add(item.Clone());
				}
			}

			// Returns null rather than an empty collection when only response filters were
			// present, so callers must check for null.
			if (newColl.Count == 0)
			{
				return null;
			}
			else
			{
				return newColl;
			}
		}

		/// <summary>
		/// Display as a human readable string
		/// </summary>
		/// <returns></returns>
		public override String ToString()
		{
			StringBuilder strings = new StringBuilder();

			foreach (BaseFilter basEntry in this)
			{
				strings.Append(basEntry.ToString());
				strings.Append(' ');
			}
			return strings.ToString().Trim();
		}

		/// <summary>
		/// Tidy Up 
		/// </summary>
		/// <param name="allowBoth"></param>
		public void BasesTidy(Boolean allowBoth)
		{
			try
			{
				Boolean goAgain;

				// After each removal the scan restarts from index 0, because RemoveAt shifts the
				// later indices. The loop ends on the first pass that removes nothing.
				do
				{
					goAgain = false;

					// if not more than one - nothing to tidy up
					if (Count > 1)
					{
						// Merge Extra-Entry Sections
						for (int i = 0; i < Count; i++)
						{
							BaseFilter basOne = this[i];

							for (int j = i + 1; j < Count; j++)
							{
								BaseFilter basTwo = this[j];

								// Names match ignoring case under the current culture, so "Abc"
								// and "ABC" count as the same base.
								if (String.Compare(basOne.BaseName, basTwo.BaseName, StringComparison.CurrentCultureIgnoreCase) == 0)
								{
									// With allowBoth, a pair counts as a duplicate only when the
									// FilterType also matches, so a WholeEntry and a Responses
									// filter on the same base both stay.
									if (allowBoth)
									{
										// allow for Wholes and Parts - remove fully on 2nd
										if (basOne.FilterType == basTwo.FilterType)
										{
											goAgain = true;
											break;
										}

										// else go past it
									}
									else
									{
										// just get rid of when we have one.
										goAgain = true;
										break;
									}
								}
							}
							if (goAgain)
							{
								// The earlier entry of the pair is removed and the later one is
								// kept. For example, [A Whole, a Whole, B] becomes [a Whole, B].
								RemoveAt(i);
								break;
							}
						}
					}
				}
				while (goAgain);

				// good idea to re-sort
				Sort();
			}
			catch
			{
				// ignore any errors
			}
		}
	}

	/// <summary>
	/// The Base Filter allows us to decide which Filters run against which End Bases
	/// </summary>
	[System.Runtime.Serialization.DataContract]
	[System.ServiceModel.XmlSerializerFormat]
	[SerializableAttribute]
	public class BaseFilter : IComparable
	{

		/*---------------------------------------------------------------------------------------------------*/

		/// <summary>
		/// Base Name e.g. "Inc. Postcode"
		/// </summary>
		[System.Xml.Serialization.XmlAttribute(AttributeName = "BFName")]
		public String BaseName { get; set; }

		/// <summary>
		/// How Filter Should 
		/// </summary>
		[System.Xml.Serialization.XmlAttribute(AttributeName = "BFType")]
		public FilterTypes FilterType { get; set; }

		/// <summary>
		/// Base Type (Used when Cloning, sorting etc.)
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public int LastBase1 { get; set; }

		/*---------------------------------------------------------------------------------------------------*/

		/// <summary>
		/// Constructor
		/// </summary>
		public BaseFilter()
		{
			// constructor deliberately left empty
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="ftNew"></param>
		/// <param name="NameNew"></param>
		public BaseFilter(FilterTypes ftNew, string NameNew)
		{
			// Only these five types are accepted; any other value throws.
			switch (ftNew)
			{
				case FilterTypes.WholeEntry:
				case FilterTypes.NotWholeEntry:
				case FilterTypes.Responses:
				case FilterTypes.NotResponses:
				case FilterTypes.OneResponse:
					FilterType = ftNew;
					break;

				default:
					throw new System.ArgumentException(AllTexts.ERR_Program_Arg + " - BaseFilter");
			}

			// A blank name is stored as null, and other names are trimmed.
			if (!String.IsNullOrWhiteSpace(NameNew))
			{
				this.BaseName = NameNew.Trim();
			}
			else
			{
				this.BaseName = null;
			}
		}

		/// <summary>
		/// Clone ourselves
		/// </summary>
		/// <returns></returns>
		public BaseFilter Clone()
		{
			return (BaseFilter)(this.MemberwiseClone());
		}

		/// <summary>
		/// Compare - required to sort
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		public Int32 CompareTo(Object obj)
		{
			int result;
			// A non-BaseFilter argument throws InvalidCastException, and a null argument throws
			// when LastBase1 is read below.
			BaseFilter theseBaseFilters = (BaseFilter)obj;

			// LastBase1 is XmlIgnore'd, so deserialized filters all hold 0 and sort by FilterType
			// alone. BaseName is never compared, and List.Sort is unstable, so filters with equal
			// keys may come out in any order.
			result = LastBase1.CompareTo(theseBaseFilters.LastBase1);
			if (result != 0)
			{
				return result;
			}

			result = ((int)FilterType).CompareTo((int)theseBaseFilters.FilterType);

			return result;
		}

		/// <summary>
		/// ToString - displays human-friendly text
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			switch (FilterType)
			{
				case FilterTypes.WholeEntry:
					return this.BaseName;

				case FilterTypes.NotWholeEntry:
					return AllTexts.INF_Logic_Not + " " + this.BaseName;

				case FilterTypes.Responses:
					return "{" + this.BaseName + "}";

				case FilterTypes.NotResponses:
					return AllTexts.INF_Logic_Not + " {" + this.BaseName + "}";

				case FilterTypes.OneResponse:
					return this.BaseName + AllTexts.INF_Response_Base;

				default:
					return AllTexts.INF_Logic_Unknown + " " + this.BaseName;
			}
		}
	}
}
