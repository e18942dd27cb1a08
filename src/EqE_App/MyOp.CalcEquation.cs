using System;
using System.Globalization;
using System.Text;
using DebugStuff;

namespace EqE_App {
    public  partial class MyOp : MyToolTip {

        /// <summary>
        /// The calculator's last answer, "ans" in the next calculation; NaN before the first.
        /// </summary>
        static double calc_LastAnswer = double.NaN;

        /// <summary>
        /// The calculator's result for a value that is not a number (bad input, 0/0, sqrt(-1)).
        /// </summary>
        public static string kNot_A_Number_xml => calc_str2xml( "Not a Number" );

        /// <summary>
        /// Calculates xml (MathML) and returns the result as an mrow of single characters: digits
        /// as mn, the point as mo, e.g. 12.5 gives mn 1, mn 2, mo ., mn 5 followed by a 0 for the
        /// default two decimals (calcMode_DecDigits). In the menu's Scientific mode it is the
        /// mantissa times a power of ten. A null xml takes the op menu's target: its selection, or
        /// the left or right side it was opened on. Invalid input gives kNot_A_Number_xml and
        /// infinity "Number too large". useLocalCalc keeps the answer as the calculator's "ans";
        /// the menu, which recalculates whenever it redraws, passes false.
        /// </summary>
        public static string makeEquation_calc( string indent, string xml, bool useLocalCalc ) {
            MyOp mo = APP.DD__TT_OpMenu;
            if( xml == null && mo != null ) {
                if( mo.isTT_Equation_lt || mo.isTT_Equation_rt )
                    xml = ( mo.getRowStk_for( indent, mo.isTT_Equation_lt ? eOp.Equation_lt : eOp.Equation_rt )?.myObject as OpMenuBut_Stuff )?.xml;
                else
                    xml = APP.DD__SelXml;
            }
            if( !APP.isValid( xml ) )
                return "";

            string  equation = EqParser.xml2Str( indent, ML.mrow( xml, "" ) );
            double  result   = double.NaN;
            EqParser parser  = new EqParser();
            if( !double.IsNaN( calc_LastAnswer ) )
                parser.SetLastAnswer( calc_LastAnswer );
            if( !string.IsNullOrWhiteSpace( equation ) ) {
                try {
                    EqParser.doingGraph = false;   // degrees apply when the editor assumes them
                    result = parser.Calculate( indent, equation );
                }
                catch( Exception ex ) {
                    Global.DumpException_no_Assert( ex, indent );
                }
            }
            MyDebug.DPrint( Global.sprintf( "{0} calculator: '{1}' = {2}", indent, equation, result ) );

            if( double.IsNaN( result ) )
                return "<mrow>" + kNot_A_Number_xml + "</mrow>";
            if( double.IsInfinity( result ) )
                return "<mrow>" + calc_str2xml( "Number too large" ) + "</mrow>";
            if( useLocalCalc )
                calc_LastAnswer = result;

            if( mo != null && mo.isTT_ScientificMode ) {
                string[] sci = result.ToString( "E" + calcMode_DecDigits, CultureInfo.InvariantCulture ).Split( 'E' );
                return "<mrow>" + calc_str2xml( sci[0] ) + ML.mo( Entity.times )
                       + ML.msup( ML.mrow( calc_str2xml( "10" ) ), ML.mrow( calc_str2xml( int.Parse( sci[1], CultureInfo.InvariantCulture ).ToString( CultureInfo.InvariantCulture ) ) ) ) + "</mrow>";
            }
            string s = result.ToString( "F" + calcMode_DecDigits, CultureInfo.InvariantCulture );
            if( double.Parse( s, CultureInfo.InvariantCulture ) == 0 )
                s = s.TrimStart( '-' );   // no "-0.00" for a tiny negative result
            return "<mrow>" + calc_str2xml( s ) + "</mrow>";
        }

        /// <summary>
        /// One element per character: digits mn, lower-case letters mi, the rest mo.
        /// </summary>
        static string calc_str2xml( string s ) {
            StringBuilder sb = new StringBuilder();
            foreach( char c in s ) {
                if( char.IsDigit( c ) )         sb.Append( "<mn>" + c + "</mn>" );
                else if( char.IsLower( c ) )    sb.Append( "<mi>" + c + "</mi>" );
                else if( c == '-' )             sb.Append( ML.mo( Entity.minus ) );
                else if( c == ' ' )             sb.Append( ML.mo( Entity.Space ) );
                else                            sb.Append( "<mo>" + c + "</mo>" );
            }
            return sb.ToString();
        }
    }
}
