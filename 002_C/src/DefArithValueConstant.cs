/*
 * Represents a numeric constant inside an arithmetic definition. It tags itself ValueConstant, so
 * DefArith's flags and its Clone dispatch recognise it, and it renders through the constant's own
 * syntax.
 */
using System.Runtime.Serialization;
using System.ServiceModel;
using System.Xml.Serialization;

namespace VeldaTro.Britenix.Portable.Library
{
    [DataContract]
    [XmlSerializerFormat]
    [XmlType("ATC")]
    public class DefArithValueConstant : DefArith
    {
        [XmlAttribute]
        public MRdouble ArithConstant { get; set; }

        public DefArithValueConstant()
        {
        }

        public DefArithValueConstant(MRdouble ConstantNew)
            : base()
        {
            ArithConstant = ConstantNew;
            ArithType = DefArithTypes.ValueConstant;
        }

        /// <summary>
        /// Shallow copy; DefArith.Clone reaches it for items tagged ValueConstant.
        /// </summary>
        public DefArithValueConstant Clone()
        {
            return (DefArithValueConstant)MemberwiseClone();
        }


        public int HowManyDecimalPlaces()
        {
            return ArithConstant.HowManyDecimalPlaces();
        }

        public override string ToText()
        {
            return ArithConstant.ToSyntax();
        }
        /// <summary>
        /// Falls back to "?" if ArithType was changed away from ValueConstant; ToText makes no such
        /// check.
        /// </summary>
        public override string ToString()
        {
            if (ArithType == DefArithTypes.ValueConstant)
                return ArithConstant.ToSyntax();
            return '?'.ToString();
        }
        public override string ToStringQDF()
        {
            return this.ToString();
        }
    }
}
