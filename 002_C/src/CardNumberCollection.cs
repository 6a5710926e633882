/*
 * Keeps a list of card numbers that can be deep-copied, searched by number and printed as one
 * space-separated line.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.Text;

namespace VeldaTro.Britenix.Portable.Library
{
    [DataContract]
    [XmlSerializerFormat]
    public class CardNumberCollection : List<CardNumber>
    {
        public CardNumberCollection()
            : base()
        { }

        #region Clone
        /// <summary>
        /// Clones each card, so editing a card in the copy leaves the original cards unchanged.
        /// </summary>
        public CardNumberCollection Clone()
        {
            CardNumberCollection cnc = new CardNumberCollection();

            foreach (CardNumber cn in this)
                cnc.Add(cn.Clone());

            return cnc;
        }
        #endregion

        #region IsCard - ok if just get in list
        /// <summary>
        /// Matches on number only and ignores card type; any number below 1 returns false without
        /// searching.
        /// </summary>
        public bool IsThisCardValid(short cardNumberCheck)
        {
            if (cardNumberCheck > 0)
            {
                foreach (CardNumber cn in this)
                {
                    if (cn.CardNumberValue == cardNumberCheck)
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the type of the first card with that number, or Unknown when none matches.
        /// </summary>
        public CardTypes FindCardTypeOf(short cardNumberCheck)
        {
            foreach (CardNumber cn in this)
                if (cn.CardNumberValue == cardNumberCheck)
                    return cn.CardType;
            return CardTypes.Unknown;
        }
        #endregion

        #region ToString
        /// <summary>
        /// Cards 3 Fixed and 5 Optional give "3 5 O". Trim removes the trailing space, and an empty
        /// list gives an empty string.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            foreach (CardNumber cn in this)
            {
                sb.Append(cn.ToString());
                sb.Append(' ');
            }
            return sb.ToString().Trim();
        }
        #endregion
    }
}
