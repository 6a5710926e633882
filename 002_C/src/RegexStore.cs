/*
 * Keeps shared regular expressions as static fields, each built once for the whole program. They
 * split text into number and non-number runs, tokenize logic, arithmetic and table expressions,
 * pull out bracketed references, numbers and formats, and find or strip HTML and SSS markup. Most
 * use IgnorePatternWhitespace, so spaces inside the patterns are layout only. The \G anchors make
 * each token start where the previous match ended.
 */
using System.Text.RegularExpressions;

namespace VeldaTro.Britenix.Portable.Library
{
    public class RegexStore
    {
        // This is used to identify runs of digits (might be negative) or 
        // anything else that is not purely a digit stream.
        // We use it to identify parts of a text string that can be sorted in numerical order if the whole is a number
        // otherwise we use simple character comparison.
        public static Regex regexGoodString =
               new Regex(@"(?<num> (^\s*-?\d+\s*$) | (\d+)) | (?<oth> [^\d]+)",
                                  RegexOptions.IgnorePatternWhitespace);

        /// <summary>
        /// Control tokens are AND, OR, NOT(, N(, dot, plus and parentheses, and AND or OR only
        /// count when not right after a dot, plus or open parenthesis. Otherwise an entry comes
        /// first, then a slash and an optional n, then a special code, a comparison, or a number or
        /// range. For example, age/18..65 gives entry age, low 18 and high 65.
        /// </summary>
        public static Regex regexLogic =
              new Regex(@"(?<control> \G (?: (?<![\.\+\(])AND | (?<![\.\+\(])OR | NOT\( | \. | \+ | \( | \) | N\( ) ) |
                          ( \G \$? 
                            (?<entry> (?: \[[^\]]*\] | (?<!(/ | /n))'[^']+' | 
                                         (?<=\$)[^/\(\)]+(?=[/\(\)]) | [^/\(\)\.\+]+) )
                            / 
                            (?<neg> n?) 
                            ( (?<special> [BSM] | U | (?<=/)'([^']|'')+' | (?<=/n)'[^']+' ) | 
                              ( (?<compare> [\<\>\=]) ( (?<compvar> \[[^\]]*\] ) | (?<low> -?\d+(\.\d+)? ) ) ) |
                              ( (?<low> -?\d+(\.\d+)? ) ( \.\. (?<high> -?\d+(\.\d+)? ) )? ) 
                            ) 
                          )",
                              RegexOptions.IgnoreCase | RegexOptions.IgnorePatternWhitespace);


        /// <summary>
        /// A constant may carry a sign only after an open parenthesis, the start, * or /. So in 3-2
        /// the minus stays a control token, while (-2) gives constant -2. An entry without $ cannot
        /// start with a digit or dot.
        /// </summary>
        public static Regex regexArith =
            new Regex(@"( \G (?<function> (CT\( | SCORE\( ) (?<fentry> \$? \[[^\]]*\] | :q | [^\(\)\+\-\*\/]*) \) ) ) |
                        ( \G (?<minmax> (MIN\( | MAX\( ) (?<mmentries>  [^\)]* ) \) ) ) |
                        ( \G \$ (?<entry> (?: \[[^\]]*\] | :q | [^\(\)\+\-\*\/]*) ) ) |
                        ( \G \$? (?<entry> (?: \[[^\]]*\] | :q | [^0-9\.\(\)\+\-\*\/][^\(\)\+\-\*\/]*) ) ) |
                        ( \G (?<constant> ( (?<=(\( | ^ | \* | \/ )) [+-]?\d+(?:\.\d+)? ) | ( \d+(?:\.\d+)? ) ) ) |
                        ( \G (?<control> (?: \+ | \- | \* | \/ | \( | \) ) ) )",
                        RegexOptions.IgnoreCase | RegexOptions.IgnorePatternWhitespace);


        /// <summary>
        /// Splits a list into lentry items (a bracketed name, :q, or text without commas or closing
        /// parentheses) and commas.
        /// </summary>
        public static Regex regexEntryList =
            new Regex(@"( (?<lentry> \$? \[[^\]]*\] | :q | [^\,\)]* ) | ( \, ) )", RegexOptions.IgnoreCase | RegexOptions.IgnorePatternWhitespace);


        public static Regex regexCarryForwardCheck =
            new Regex(@"(?<carry> \[ [^\]]* \])", RegexOptions.IgnoreCase | RegexOptions.IgnorePatternWhitespace);

        /// <summary>
        /// Separates carry matches for complete [..] brackets from rest matches for the text around
        /// them.
        /// </summary>
        public static Regex regexCarryForwardAll =
            new Regex(@"(?<carry> \[ [^\]]* \]) | 
                        (?<rest> [^\[]* | \[ [^\]]*$)", RegexOptions.IgnoreCase | RegexOptions.IgnorePatternWhitespace);


        /// <summary>
        /// A minus counts as a sign only when no digit comes right before it, so 5-3 gives 5 and 3,
        /// while x -3 gives -3.
        /// </summary>
        public static Regex regexFindValues =
            new Regex(@"(?<value> ((?<!\d)-)?\d+(\.\d+)? )", RegexOptions.IgnoreCase | RegexOptions.IgnorePatternWhitespace);


        /// <summary>
        /// Kept as a plain string, not a Regex; it matches opening and closing b, i and ul tags.
        /// </summary>
        public static string stringHTML = @"(<b>)|(</b>)|(<i>)|(</i>)|(<ul>)|(</ul>)";

        /// <summary>
        /// Matches br and hr tags, with or without a space before the slash, both as raw tags and
        /// as &amp;lt;...&amp;gt; escaped text.
        /// </summary>
        public static Regex regexHTMLBreak = new Regex(@"( (<br\s?/>) | (&lt;br\s?/&gt;) | (<hr\s?/>) | (&lt;hr\s?/&gt;) )", 
                                                            RegexOptions.IgnoreCase | RegexOptions.IgnorePatternWhitespace);


        /// <summary>
        /// Opening a and p tags match only when whitespace follows the tag name.
        /// </summary>
        public static Regex regexStripHTML = new Regex(@"( (</?[uib]>) | (</?( div | font | span | mref | mrRef | img | script | center | em | strong )[^>]*>) | (<a\s[^>]*>) | (</a[^>]*>) | (<p\s[^>]*>) | (</p[^>]*>) )",
                                                            RegexOptions.IgnoreCase | RegexOptions.IgnorePatternWhitespace);


        /// <summary>
        /// The dots around each TYPE= value match any single character, such as a quote.
        /// </summary>
        public static Regex regexSSSKeywordsUC =
            new Regex(@"( </?SSS\sVERSION | </?SSS | </?SURVEY | </?RECORD  | </?VARIABLE | </?POSITION | </?SPREAD | </?VALUES | </?NAME | </?LABEL
                         | </?DATE | </?TIME | </?ORIGIN | </?TITLE | </?SIZE 
                         | TYPE=.SINGLE. | TYPE=.MULTIPLE. | TYPE=.QUANTITY. | TYPE=.CHARACTER. | TYPE=.LOGICAL. )",
                            RegexOptions.IgnoreCase | RegexOptions.IgnorePatternWhitespace);


        /// <summary>
        /// Matches a run of ASCII letters, e.g. AB in AB12.
        /// </summary>
        public static Regex regexExtractColumnBit = new Regex(@"[A-Za-z]+");


        public static Regex regexGetColumnIdentifiers = new Regex(@"(?<plus> \+ [\p{Ll}\?]* \+ ) | (?<identifier> \( [\p{Ll}] \) )",
                                                                    RegexOptions.IgnoreCase | RegexOptions.IgnorePatternWhitespace);


        /// <summary>
        /// Each format ends at a slash or at the end of the string. For example, ab-3/c',' gives
        /// ab-3/ and c','.
        /// </summary>
        public static Regex regexGetFormats = new Regex(@"(?<format> [nN]?[a-zA-Z]* ( -?\d+ | '.' )?  (\/|$) )",
                                                         RegexOptions.IgnoreCase | RegexOptions.IgnorePatternWhitespace);


        /// <summary>
        /// Table references start with #, and a constant may be negative only at the start or after
        /// an operator. For example, #t1*-2 gives table t1, control * and constant -2.
        /// </summary>
        public static Regex regexTableArith =
           new Regex(@"( \G \# (?<table> (?: \[[^\]]*\] | :q | [^\(\)\+\-\*\/]+) ) ) |
                    ( \G  (?<constant> (?<=(^ | [\+\-\*\/])) -?\d+(\.\d+)? ) ) | 
                     (?<control> \G (?: \+ | \- | \* | \/ ) )",
                    RegexOptions.IgnoreCase | RegexOptions.IgnorePatternWhitespace);

    }
}
