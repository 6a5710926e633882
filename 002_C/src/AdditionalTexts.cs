using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace VeldaTro.Britenix.Portable.Library
{
	/// <summary>
	/// Lists of Additional-Text
	/// </summary>
	[System.Runtime.Serialization.DataContract]
	[System.ServiceModel.XmlSerializerFormat]
	[SerializableAttribute]
	public class AdditionalTextCollection : List<AdditionalText>
	{
		/*---------------------------------------------------------------------------------------------------*/

		/// <summary>
		/// Add a new Additional Text item 
		/// </summary>
		public AdditionalTextCollection()
			: base()
		{
			// constructor deliberately left empty
		}

		/// <summary>
		/// Clone a Text Collection
		/// </summary>
		/// <returns></returns>
		public AdditionalTextCollection Clone()
		{
			AdditionalTextCollection newColl = new AdditionalTextCollection();

			foreach (AdditionalText item in this)
			{
				// Each item is cloned as well, so editing items in the new collection leaves this
				// collection's items untouched.
				newColl.Add(item.Clone());
			}

			return newColl;
		}

		/// <summary>
		/// Override To String
		/// </summary>
		/// <returns></returns>
		public override String ToString()
		{
			StringBuilder texts = new StringBuilder();

			foreach (AdditionalText txt in this)
			{
				texts.Append(txt.ToString());
				texts.Append(' ');
			}

			// Trim drops the trailing separator; an empty collection gives an empty string.
			return texts.ToString().Trim();
		}

	}

	/// <summary>
	/// List The Different Additional Text-Types
	/// </summary>
	[System.Runtime.Serialization.DataContract]
	[System.ServiceModel.XmlSerializerFormat]
	[SerializableAttribute]
	public class AdditionalText
	{

		/*---------------------------------------------------------------------------------------------------*/

		/// <summary>
		/// Text Type
		/// </summary>
		[System.Xml.Serialization.XmlAttribute(AttributeName = "ATType")]
		public AdditionalTexts AddType { get; set; }

		/// <summary>
		/// Text For Addition
		/// </summary>
		[System.Xml.Serialization.XmlElement(ElementName = "ATText")]
		public string AddText { get; set; }

		/*---------------------------------------------------------------------------------------------------*/

		/// <summary>
		/// Constructor
		/// </summary>
		public AdditionalText()
		{
			// constructor deliberately left empty
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="AdditionalTypeNew"></param>
		/// <param name="TextNew"></param>
		public AdditionalText(AdditionalTexts AdditionalTypeNew, string TextNew)
		{
			// Only these three types are accepted; any other value throws. An instance built this
			// way therefore never reaches the default branch of ToString.
			switch (AdditionalTypeNew)
			{
				case AdditionalTexts.DataEntry:
				case AdditionalTexts.PaperAfter:
				case AdditionalTexts.PaperBefore:
					AddType = AdditionalTypeNew;
					break;

				default:
					throw new System.ArgumentException(AllTexts.ERR_Program_Arg + " - AdditionalText");
			}

			// Null or whitespace-only text is stored as null, and other text is trimmed, so "
			// note " becomes "note".
			if (!String.IsNullOrWhiteSpace(TextNew))
			{
				this.AddText = TextNew.Trim();
			}
			else
			{
				this.AddText = null;
			}
		}

		/// <summary>
		/// Clone ourselves
		/// </summary>
		/// <returns></returns>
		public AdditionalText Clone()
		{
			// MemberwiseClone makes a shallow copy. Both fields are an enum and an immutable
			// string, so changing a property on the copy does not alter the original.
			return (AdditionalText)(this.MemberwiseClone());
		} 

		/// <summary>
		/// ToString - displays human-friendly text
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			switch (AddType)
			{
				case AdditionalTexts.DataEntry:
					return AllTexts.INF_Additional_Data + " " + AddText;

				case AdditionalTexts.PaperAfter:
					return AllTexts.INF_Additional_After + " " + AddText;

				case AdditionalTexts.PaperBefore:
					return AllTexts.INF_Additional_Before + " " + AddText;

				default:
					// Reached only when AddType was set through the property or by
					// deserialization, since the constructor rejects other values.
					return AllTexts.INF_Additional_Unknown + " " + AddText;
			}
		}
	}
}
