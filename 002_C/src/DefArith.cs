/*
 * One item of an arithmetic definition: a bracket, one of four operators, or (through subclasses)
 * a function or value, tagged by ArithType. The Arith* flags classify that tag, so callers such as
 * DefArithCollection can tidy and level a sequence without type checks. OrderLevel is scratch
 * state written by DefArithCollection.GetLevels and read back from each item, so it means
 * something only after that call. ToText renders display wording, ToString the short symbol, and
 * ToStringQDF defaults to ToString for subclasses to override.
 */
using System;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.Xml.Serialization;

namespace VeldaTro.Britenix.Portable.Library
{
    [DataContract]
    [XmlSerializerFormat]
    [XmlType("AT")]
    public class DefArith
    {
        [XmlAttribute]
        public DefArithTypes ArithType { get; set; }

        protected int testOrderLevel { get; set; }


        public DefArith()
        {
        }

        /// <summary>
        /// Only brackets and the four operators can be built here; any other type throws
        /// ArgumentException. Value kinds are built through subclasses such as
        /// DefArithValueConstant, which set ArithType themselves.
        /// </summary>
        public DefArith(DefArithTypes TypeNew)
        {
            switch (TypeNew)
            {
                case DefArithTypes.ControlOpen:
                case DefArithTypes.ControlClose:
                case DefArithTypes.ControlPlus:
                case DefArithTypes.ControlMinus:
                case DefArithTypes.ControlTimes:
                case DefArithTypes.ControlDivide:
                    ArithType = TypeNew;
                    break;
                default:
                    throw new ArgumentException(AllTexts.ERR_Program_Arg + " - DefArith");
            }
        }

        /// <summary>
        /// Dispatches on ArithType because the subclass Clone methods hide this one rather than
        /// override it, so a call through a DefArith reference would otherwise stop here. The casts
        /// assume that an item tagged ValueEntry or ValueConstant really is that subclass; if not,
        /// they throw InvalidCastException. Every other item gets a shallow MemberwiseClone.
        /// </summary>
        public DefArith Clone()
        {
            if (ArithType == DefArithTypes.ValueEntry)
                return ((DefArithEntry)this).Clone();
            else if (ArithType == DefArithTypes.ValueConstant)
                return ((DefArithValueConstant)this).Clone();
            return (DefArith)MemberwiseClone();
        }


        /// <summary>
        /// Folds operators into two precedence classes: Minus reports as Plus and Divide as Times.
        /// So "a-b+c" has one class at its level while "a*b+c" has two. Other types pass through
        /// unchanged, and GetLevels compares these merged values to decide when to push operands
        /// deeper.
        /// </summary>
        public DefArithTypes ArithTypeMerged
        {
            get
            {
                if ((ArithType == DefArithTypes.ControlPlus) || (ArithType == DefArithTypes.ControlMinus))
                    return DefArithTypes.ControlPlus;
                if ((ArithType == DefArithTypes.ControlTimes) || (ArithType == DefArithTypes.ControlDivide))
                    return DefArithTypes.ControlTimes;
                return ArithType;
            }
        }
        /// <summary>
        /// Written by DefArithCollection.GetLevels: the nesting level this item ends up at, with
        /// brackets carrying the level of their contents.
        /// </summary>
        public int OrderLevel
        {
            get
            {
                return testOrderLevel;
            }
            set
            {
                testOrderLevel = value;
            }
        }

        /// <summary>
        /// True for the count/score functions and for min/max; brackets, operators and values give
        /// false.
        /// </summary>
        public bool ArithIsFunction
        {
            get
            {
                return ArithIsSimpleFunction || ArithIsMinMax;
            }
        }
        public bool ArithIsSimpleFunction
        {
            get
            {
                switch (ArithType)
                {
                    case DefArithTypes.FunctionCount:
                    case DefArithTypes.FunctionScore:
                        return true;
                }
                return false;
            }
        }
        public bool ArithIsMinMax
        {
            get
            {
                switch (ArithType)
                {
                    case DefArithTypes.FunctionMin:
                    case DefArithTypes.FunctionMax:
                        return true;
                }
                return false;
            }
        }
        public bool ArithIsOperator
        {
            get
            {
                switch (ArithType)
                {
                    case DefArithTypes.ControlPlus:
                    case DefArithTypes.ControlMinus:
                    case DefArithTypes.ControlTimes:
                    case DefArithTypes.ControlDivide:
                        return true;
                }
                return false;
            }
        }
        public bool ArithIsOpen
        {
            get
            {
                if (ArithType == DefArithTypes.ControlOpen)
                    return true;
                return false;
            }
        }
        public bool ArithIsClose
        {
            get
            {
                if (ArithType == DefArithTypes.ControlClose)
                    return true;
                return false;
            }
        }
        public bool ArithRefersToEntry
        {
            get
            {
                switch(ArithType)
                {
                    case DefArithTypes.ValueEntry:
                        return true;
                }
                return false;
            }
        }
        public bool ArithIsConstant
        {
            get
            {
                switch (ArithType)
                {
                    case DefArithTypes.ValueConstant:
                        return true;
                }
                return false;
            }
        }
        /// <summary>
        /// True for both entry references and constants; TidyUpDefinition uses it to find adjacent
        /// values that need an operator between them.
        /// </summary>
        public bool ArithIsValue
        {
            get
            {
                switch (ArithType)
                {
                    case DefArithTypes.ValueEntry:
                    case DefArithTypes.ValueConstant:
                        return true;
                }
                return false;
            }
        }


        /// <summary>
        /// Gives display wording for operators and brackets only. Any other type, including a value
        /// held in this base class, yields the faulty-definition text, so subclasses override it.
        /// </summary>
        public virtual string ToText()
        {
            switch(ArithType)
            {
                case DefArithTypes.ControlPlus:
                    return AllTexts.CON_Arithmetic_Plus;
                case DefArithTypes.ControlMinus:
                    return AllTexts.CON_Arithmetic_Minus;
                case DefArithTypes.ControlTimes:
                    return AllTexts.CON_Arithmetic_Times;
                case DefArithTypes.ControlDivide:
                    return AllTexts.CON_Arithmetic_Divide;
                case DefArithTypes.ControlClose:
                    return AllTexts.CON_Filter_Close;
                case DefArithTypes.ControlOpen:
                    return AllTexts.CON_Filter_Open;
                default:
                    return AllTexts.CON_Definition_Faulty;
            }
        }
        /// <summary>
        /// Compact symbol form used to build definition syntax; types without a symbol here print
        /// "?".
        /// </summary>
        public override string ToString()
        {
            switch(ArithType)
            {
                case DefArithTypes.ControlClose:
                    return ")";
                case DefArithTypes.ControlDivide:
                    return "/";
                case DefArithTypes.ControlMinus:
                    return "-";
                case DefArithTypes.ControlOpen:
                    return "(";
                case DefArithTypes.ControlPlus:
                    return "+";
                case DefArithTypes.ControlTimes:
                    return "*";
                default:
                    return '?'.ToString();
            }
        }
        public virtual string ToStringQDF()
        {
            return this.ToString();
        }
    }
}
