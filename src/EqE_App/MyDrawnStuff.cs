/*
 * Keeps, for a drawn equation box, the equation text it shows and the plotted points derived from
 * it, along with shared color tables and drawing defaults for drawn shapes. MyGraphEq reads the
 * XML of the box's first child, parses it to text and caches the result keyed by that XML. When
 * the text is an implicit x-y equation, it also asks the solver for solved forms. CalcGraph passes
 * those equations to MyBase.getGraphPoints and stores the line and point lists it returns. Color
 * and thickness live on the equation box itself, so until eq_box is set they read as 1 and ignore
 * writes.
 */
namespace EqE_App;

public partial class MyDrawnShape:MyStack{
/// <summary>
/// Links a graph shape (myShape) to the shape holding its equation (eq_box). The cache fields
/// __equations and equations_for__eq_xml are always assigned together in equations.
/// </summary>
public class MyGraphEq{
    private MyLinkedList<string> __equations;
    private string equations_for__eq_xml;
    public MyDrawnShape myShape;
    public MyArrayList<MyBase.PointPair> __linePts;
    private MyArrayList<MyBase.PointPair> __points;
    private MyDrawnShape ___eq_box;
    public MyGraphEq(MyDrawnShape shape, string _eq_xml, int c, int thickness){
        myShape = shape;
        color = c;
        line = thickness;
    }
    /// <summary>
    /// Returns the cached list while eq_xml still equals the XML it was built from, and otherwise
    /// rebuilds it from xml2Str's text. connect_attempt_failed is set only by the solver call, so
    /// it stays false on a cache hit or when no solving is needed.
    /// </summary>
    public MyLinkedList<string> //_v9.7.7
        equations(string indent, out bool connect_attempt_failed){//_v9.7.7
        connect_attempt_failed = false;
        string _eq_xml = eq_xml;
        if(APP.isValid(__equations) && APP.isValid(equations_for__eq_xml) && equations_for__eq_xml.Equals(_eq_xml)){
            return __equations;
        }
        __equations = new MyLinkedList<string>("");
        string the_parsed_eq = EqParser.xml2Str("Getting: ",_eq_xml);
        __equations.Add(the_parsed_eq);
        equations_for__eq_xml = _eq_xml;
        // The solver runs only for an equation that uses x, y and "=" and isn't already written as
        // x= or y= on either side. For example "x^2+y=3" is solved, but "y=2x" and "3x=y" are
        // plotted as parsed. Spaces (a row dropped on the grid comes with one at each end) are
        // ignored, as getGraphPoints ignores them.
        string eq_chk = the_parsed_eq.Replace(" ", "");
        if(eq_chk.Contains("y") && eq_chk.Contains("x") && eq_chk.Contains("=")
                && !eq_chk.StartsWith("x=") && !eq_chk.StartsWith("y=")
                && !eq_chk.EndsWith("=x") && !eq_chk.EndsWith("=y")){
            MyLinkedList<string> exchange;
            // On success the solver's list replaces the single parsed form. On failure the parsed
            // form stays as the only entry; when not logged in it is not kept as the cached form, so
            // the next call asks the solver again.
            if(MyEquation.getSolutions("",the_parsed_eq,out exchange,out connect_attempt_failed)){
                __equations = exchange;
            }else{
                if(connect_attempt_failed){
                    equations_for__eq_xml = null;
                    DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0}Cannot get solutions as we're not logged in.","equation: "));
                }
            }
        }
        return __equations;
    }
    public void
        CalcGraph(string indent){
        // NeedLogin is cleared first, so afterwards it reflects only this call's solver attempt.
        myShape.NeedLogin = false;
        MyLinkedList<string> the_equations;
        bool connect_attempt_failed;
        the_equations = equations(indent,out connect_attempt_failed);
        if(connect_attempt_failed){//_v9.4.9
            myShape.NeedLogin = true;
            DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0} this.myShape: {1}       this.myShape.NeedLogin", indent, myShape.namedPtr));
		}
        // Points are computed only once the shape's grid end X is non-zero. Otherwise linePts and
        // points keep their earlier values.
        if(myShape.getGrid_end_X != 0){
            DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0} the_equations.Count: {1}",indent,the_equations.Count));
            MyArrayList<MyBase.PointPair> points_temp;
            linePts = MyBase.getGraphPoints(indent,myShape,the_equations,myShape.myRect.Center,new MyPoint(),out points_temp);
            // Equation variables are cleared only after getGraphPoints has finished with them.
            MyEquation.clearVariables();
            this.points = points_temp;
            if(this.points != null){
                DebugStuff.MyDebug.DPrint(DebugStuff.Global.sprintf("{0} this.points.Count: {1}",indent,this.points.Count));
            }
        }
    }
    public MyArrayList<MyBase.PointPair> linePts {//_v7.9
        get{return __linePts;}
        set{
            if(value!=null){int xx = value.Count;}
            __linePts = value;
        }
    }
    /// <summary>
    /// Each assignment is logged with its count, or as null, since CalcGraph replaces the whole
    /// list at once.
    /// </summary>
    public MyArrayList<MyBase.PointPair> points{//_v3.9.0
        get{return __points;}
        set{
            if(value!=null){
                DebugStuff.MyDebug.DPrint_whereFrom(DebugStuff.Global.sprintf("set points: {0}",value.Count));
            }else{
                DebugStuff.MyDebug.DPrint_whereFrom(DebugStuff.Global.sprintf("set points: null"));
            }
            __points = value;
        }
    }
    /// <summary>
    /// Yields an empty string when there is no box or when its first child's XML fails APP.isValid.
    /// </summary>
    public string eq_xml {
        get{
            if(eq_box != null && APP.isValid(eq_box.ChildFirst().getXml(""))){
                return eq_box.ChildFirst().getXml("");
            }
            return "";
        }
    }
    public int color {
        get{
            if((null != eq_box)){
                return (eq_box.curLine_ColorNum);
            }
            return 1;
        }
        set{
            int nx = value;
            // Out-of-range indexes fall back to 0, the black entry of ShapeColorList. With its
            // seven entries, 3 stays 3 while 7 or -2 become 0.
            if((nx <= 0) || (nx >= MyDrawnShape.ShapeColorList.Length)){
                nx = 0;
            }
            if(eq_box != null){
                eq_box.curLine_ColorNum = nx;
            }
        }
    }
    public int line {
        get{
            if((null != eq_box)){
                return (eq_box.curLine_ThickNum);
            }
            return 1;
        }
        set{
            int nx = value;
            // Same clamping as color, but against numberOfThickness, so any index outside 1 to
            // numberOfThickness-1 is stored as 0.
            if((nx <= 0) || (nx >= MyDrawnShape.numberOfThickness)){
                nx = 0;
            }
            if(eq_box != null){
                eq_box.curLine_ThickNum = nx;
            }
        }
    }
    public MyDrawnShape eq_box {
        get{return ___eq_box;}
        set{___eq_box = value;}
    }
    /// <summary>
    /// Writes the current equation XML, color index and thickness index as three sibling elements,
    /// reading each through its property.
    /// </summary>
    public string getXml(){
        return DebugStuff.Global.sprintf("<eq_xml>{0}</eq_xml><color>{1}</color><line>{2}</line>",eq_xml, color, line);
    }
    /// <summary>
    /// Goes through equations, so building this string can itself send a solver request and refresh
    /// the cache.
    /// </summary>
    public new string ToString(){
        MyLinkedList<string> the_equations;
        bool connect_attempt_fail;
        the_equations = equations("",out connect_attempt_fail);
        string attempt_failed = "";
        if(connect_attempt_fail){
            attempt_failed = "connect_attempt_failed";
        }
        return DebugStuff.Global.sprintf("eq: {0}   {1}   color: {2}  line: {3}   eq_xml: {4}",the_equations?.First(),attempt_failed,this.color.ToString(),this.line,this.eq_xml);
    }
}
public static int
        default_grid_spacing = 4;
public static int
        kHashLineLength = 2;
static public MyDrawnShape
    currentFreeDrawShape = null;
static private int
        label_width         = 0;
public static
    int whichColor = 0;
/// <summary>
/// Seven fixed colors, indexed separately from ShapeColorList.
/// </summary>
public static
    MyColor[] graphColorList = [MyColors.DarkRed,MyColors.DarkBlue,MyColors.DarkGreen,
                                MyColors.Purple,MyColors.Red,MyColors.Green,MyColors.Blue];
public static
    MyLinkedList<MyLinkedList<MyShapeButton>> OpenFormatButtons = new MyLinkedList<MyLinkedList<MyShapeButton>>("");
/// <summary>
/// Pairs a drawable color with the entity it was taken from, so both can be looked up by one index.
/// </summary>
public class Color_Ent{
    public MyColor color; public ML.EntityPair ent;
    public Color_Ent(MyColor _color, ML.EntityPair _ent){
        color=_color;   ent=_ent;
    }
}
/// <summary>
/// The color property stores an index into this table, with entry 0 (black) as the fallback for
/// invalid indexes.
/// </summary>
public static
    Color_Ent[] ShapeColorList = new Color_Ent[]{
       new Color_Ent(Entity.Color_Black.getColor(),Entity.Color_Black),//_v7.9.9.0 black
       new Color_Ent(Entity.Color_DarkBlue.getColor(),Entity.Color_DarkBlue),//_v7.9.9.0
       new Color_Ent(Entity.Color_DarkGreen.getColor(),Entity.Color_DarkGreen),//_v7.9.9.0
       new Color_Ent(Entity.Color_Red.getColor(),Entity.Color_Red),//_v7.9.9.0
       new Color_Ent(Entity.Color_Yellow.getColor(),Entity.Color_Yellow),//_v7.9.9.0
       new Color_Ent(Entity.Color_Orange.getColor(),Entity.Color_Orange),//_v7.9.9.0
       new Color_Ent(Entity.Color_Purple.getColor(),Entity.Color_Purple),//_v7.9.9.0
    };
}
