/*
 * Holds a positive card number with a Fixed or Optional type. Only the two-argument constructor
 * checks these rules; the default constructor and the property setters bypass them. Instances
 * order by number alone, copy shallowly, and show their type as a suffix in ToString.
 */
using System;
using System.Runtime.Serialization;
using System.ServiceModel;

namespace VeldaTro.Britenix.Portable.Library
{
    [DataContract]
    [XmlSerializerFormat]
    public class CardNumber : IComparable
    {
        #region Variables
        private short cardNumber { get; set; }
        private CardTypes ctType { get; set; }
        #endregion

        #region Construction
        public CardNumber()
        { }

        /// <summary>
        /// Checks the type first, then requires a number of at least 1. Zero or a negative number
        /// throws even though the type has already been stored.
        /// </summary>
        public CardNumber(short cardNumberNew, CardTypes ctNew)
        {
            if (ctNew != CardTypes.Fixed && ctNew != CardTypes.Optional)
                throw new ArgumentException(AllTexts.ERR_Program_Arg + " - CardNumber Type");
            ctType = ctNew;

            if (cardNumberNew > 0)
                cardNumber = cardNumberNew;
            else
                throw new ArgumentException(AllTexts.ERR_Program_Arg + " - CardNumber");
        }
        #endregion

        #region Clone
        public CardNumber Clone()
        {
            return (CardNumber)this.MemberwiseClone();
        }
        #endregion

        #region Properties
        public short CardNumberValue
        {
            get { return cardNumber; }
            set { cardNumber = value; }
        }

        public CardTypes CardType
        {
            get { return ctType; }
            set { ctType = value; }
        }
        #endregion

        #region ToString
        /// <summary>
        /// Card 7 shows as "7 O" when Optional, "7" when Fixed and "7?" for any other type value.
        /// </summary>
        public override string ToString()
        {
            switch (ctType)
            {
                case CardTypes.Optional:
                    return cardNumber.ToString() + " O";
                case CardTypes.Fixed:
                    return cardNumber.ToString();
                default:
                    return cardNumber.ToString() + "?";
            }
        }
        #endregion

        #region Interface IComparable
        /// <summary>
        /// Compares the numbers only, so 3 Fixed and 3 Optional compare equal. obj must be a
        /// CardNumber or the cast throws.
        /// </summary>
        public int CompareTo(object obj)
        {
            CardNumber cn = (CardNumber)obj;

            if (cardNumber > cn.cardNumber)
                return 1;
            if (cardNumber < cn.cardNumber)
                return -1;
            return 0;
        }
        #endregion
    }
}
