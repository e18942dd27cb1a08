using System.Linq;
using System.Reflection;
using System.Text;

using DebugStuff;

namespace EqE_App
{
    /// <summary>
    /// One step done through the operations menu (a paste, a replace, an operation on both sides
    /// ...): what was done, where it came from and where it went. MyOp.SeqList holds the steps of
    /// the current derivation; their notes are built from these flags.
    /// While a page is written to xml the steps' nodes carry a my_sequence attribute
    /// ("idx:src;idx:dst;idx:rep"), so that after the page is rebuilt from that xml (undo)
    /// loadSeqMBs can hook the new nodes back onto their steps.
    /// </summary>
    public class OpMenuSequence
    {
        public static bool Identity_Periodic = false;

        public bool Pasted, Pasted_Row, Pasted_Left, Pasted_Right, Pasted_Left_x, Pasted_Right_x, BothSides, Insert, Replaced;
        public bool Calculate, Add, Subtract, Divide, PlusMinus, Identity, Sqrt, Square, Reduce_Sqrt, Reduce_Frac;
        public bool WithParens, WithBrackets, WithBraces;

        public MyBase seqSourceMB;
        public MyBase seqDestMB;
        public MyBase seqReplacedMBs;
        public string xmlPasted;
        public string xmlPastedSimple;

        const string kSrc = "src", kDst = "dst", kRep = "rep";

        string flagsStr()
        {
            StringBuilder sb = new StringBuilder();
            foreach (FieldInfo f in typeof(OpMenuSequence).GetFields(BindingFlags.Public | BindingFlags.Instance).Where(f => f.FieldType == typeof(bool)))
            {
                if ((bool)f.GetValue(this)) sb.Append(f.Name + " ");
            }
            return sb.ToString().Trim();
        }

        public override string ToString()
        {
            return Global.sprintf("{0}  src: {1}  dst: {2}  rep: {3}", flagsStr(),
                Dynamics.NamedPtr(seqSourceMB), Dynamics.NamedPtr(seqDestMB), Dynamics.NamedPtr(seqReplacedMBs));
        }

        private static void tag(MyBase mb, int idx, string role)
        {
            if (mb == null) return;
            string seq = mb.get_mySequence();
            mb.set_mySequence((APP.isValid(seq) ? seq + ";" : "") + idx + ":" + role);
        }

        /// <summary>
        /// Marks the steps' nodes before the page is written.
        /// </summary>
        public static void makingXml(string indent)
        {
            doneMakingXml(indent);
            for (int i = 0; i < MyOp.SeqList.Count; i++)
            {
                OpMenuSequence s = MyOp.SeqList[i];
                tag(s.seqSourceMB, i, kSrc);
                tag(s.seqDestMB, i, kDst);
                tag(s.seqReplacedMBs, i, kRep);
            }
        }

        public static void doneMakingXml(string indent)
        {
            foreach (OpMenuSequence s in MyOp.SeqList)
            {
                s.seqSourceMB?.set_mySequence("");
                s.seqDestMB?.set_mySequence("");
                s.seqReplacedMBs?.set_mySequence("");
            }
        }

        /// <summary>
        /// mb was rebuilt from xml with the marks in seq: it takes the old nodes' places in the steps.
        /// </summary>
        public static void loadSeqMBs(string indent, string seq, MyBase mb)
        {
            foreach (string part in seq.Split(';'))
            {
                string[] p = part.Split(':');
                if (p.Length != 2 || !int.TryParse(p[0], out int idx) || idx < 0 || idx >= MyOp.SeqList.Count) continue;
                OpMenuSequence s = MyOp.SeqList[idx];
                if (p[1] == kSrc) s.seqSourceMB = mb;
                if (p[1] == kDst) s.seqDestMB = mb;
                if (p[1] == kRep) s.seqReplacedMBs = mb;
                if (APP.Debug_Undo) MyDebug.DPrint(Global.sprintf("{0}[{1}] {2} <- {3}", indent, idx, p[1], Dynamics.NamedPtr(mb)));
            }
            mb.set_mySequence("");
        }

        /// <summary>
        /// The steps as an element put ahead of the page's sections (empty when there are none).
        /// </summary>
        public static string getXml_seqList()
        {
            if (MyOp.SeqList.Count == 0) return "";
            StringBuilder sb = new StringBuilder("<my_seq_list>");
            for (int i = 0; i < MyOp.SeqList.Count; i++)
            {
                sb.Append("<my_seq my_idx=\"" + i + "\" my_flags=\"" + System.Security.SecurityElement.Escape(MyOp.SeqList[i].flagsStr()) + "\"/>");
            }
            return sb.Append("</my_seq_list>").ToString();
        }

        public static void dumpSeq(string indent)
        {
            for (int i = 0; i < MyOp.SeqList.Count; i++)
            {
                MyDebug.DPrint(Global.sprintf("{0}[{1}]  {2}", indent, i, MyOp.SeqList[i].ToString()));
            }
        }
    }
}
