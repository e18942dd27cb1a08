/*
 * Builds a PDF from a list of page markups in two passes. MakePages parses each page, lays it out
 * in a temporary horizontal stack at the width of the topmost page and collects it. Make_PdfPage
 * then strips row buttons, lays each page out again at a shared width, draws it into a bitmap
 * context while APP.__DoingPDF is set, and inserts the image as a PdfKit page. MakePdf_toFile runs
 * all MakePages calls before any Make_PdfPage call, because maxW must be known first. The helpers
 * at the end create directories, or decode a base64 PDF and write it into the PDFs documents
 * folder.
 */
using AppKit;
using CoreGraphics;
using DebugStuff;
using Foundation;
using PdfKit;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using TMA_Cloud;
using System.Drawing.Imaging;
using static DebugStuff.Global;

namespace EqE_App {
    /// <summary>
    /// A table cell is a horizontal stack centred both ways. It is written out as an "mtd" element,
    /// keeps its empty box and shows no cursor.
    /// </summary>
    public class MyTableCell : MyStack {
        public string SS_NamedPtr {
            get {
                return Global.AddLeading_Hex("TableCell", myInstance);
            }
        }

        /// <summary>
        /// Each new cell takes the current value of the shared static counter and then increments
        /// it, so cells are numbered 1, 2, 3 in order of construction.
        /// </summary>
        private int myInstance = MyTableCell.instance++;

        public static int instance = 1;

        public MyTableCell(string indent, string name, bool read_only) : base(indent, name, null, read_only, eStkDir.Horz_LeftRight, eHorzAlign.Center, eVertAlign.Center) {
            this._myXmlElement = "mtd";
            this.setIsLeaveEmptyBox();
            this.SetNoCursor(indent);
        }
    }
}

namespace EqE_App
{
    public class MyPDF
    {
        /// <summary>
        /// The page floor sizes are 800 wide and 400 high. The width floor is applied to maxW, and
        /// both values form the minimum size of every PDF page and its stack.
        /// </summary>
        public static int kPageMin_W
        {
            get { return 800; }
        }

        public static int kPageMin_H
        {
            get { return 400; }
        }

        /// <summary>
        /// Only sections that are direct children of the page are visited. The loop runs over an
        /// array snapshot of the children, not over the live child list.
        /// </summary>
        private static void removeButtons_pg(string indent, MyPage page)
        {
            MyForEach<MyBase> enumer = new MyForEach<MyBase>(page.ChildListToArray());

            while (enumer.inRange) {
                MyBase child = enumer.current;
                if (child is MySection) {
                    removeButtons_sec(indent, child as MySection);
                }
                enumer.next();
            }
        }

        /// <summary>
        /// Only rows that are direct children of the section have their buttons removed.
        /// </summary>
        private static void removeButtons_sec(string indent, MySection sec)
        {
            MyForEach<MyBase> enumer = new MyForEach<MyBase>(sec.ChildListToArray());

            while (enumer.inRange) {
                MyBase child = enumer.current;
                if (child is MyEqRow) {
                    removeButtons_row(indent, child as MyEqRow);
                }
                enumer.next();
            }
        }

        private static void removeButtons_row(string indent, MyEqRow row)
        {
            // A row without a button is left unchanged.
            MyRowButton rowBtn = row.GetChild_myRowButton();
            if (rowBtn != null) {
                rowBtn.RemoveMe(indent);
            }
        }

        /// <summary>
        /// All the work is done in static members, and the constructor does nothing.
        /// </summary>
        public MyPDF(string indent)
        {
        }

        public static void makePdf__test(string indent, string out_path)
        {
            // create the stream for the new PDF document

            using (FileStream pdfStream = new FileStream(out_path, FileMode.Create)) {

                object tgt;

                // Get graphics context.

                MyForms.MyControl_BitMap.getBMandGraphic(indent, 1000, 1100, out tgt);

                // Y-axis flip. and make bottom zero

                (tgt as CGContext).TextMatrix = CGAffineTransform.MakeIdentity();
                (tgt as CGContext).ScaleCTM(1, -1);
                (tgt as CGContext).TranslateCTM (0, -1010);


                MyPhysicalView.Renderer_DrawLine(indent, tgt, MyColors.Red, 20,
                                                             new MyPoint(), new MyPoint(1000, 1000),
                                                             false, false, "");

                // create the new PDF document

                 PdfDocument pdfDocument = new PdfDocument();

                System.IO.Path.Combine(
                                       System.Environment.GetFolderPath(
                                                                        System.Environment.SpecialFolder.MyDocuments),
                                       "Test12.png");

                pdfDocument.Init();

                pdfDocument.Write(out_path);
            }
        }

        public static bool MakePdf_toFile(string indent, 
                                          string list_xml, 
                                          string filename, 
                                          string out_path)
        {
            bool ok = false;
            PdfDocument pdfDocument = new PdfDocument();

            // The page number is passed and then incremented. Make_PdfPage inserts at page_num −
            // 1, so the pages land at zero-based slots 0, 1, 2 in list order.
            int page_num = 1;
            // Starts at 0 and is set by each successful MakePages call.
            int maxW = 0;

            // Splits the combined markup into one XML string per page.
            MyLinkedList<string> pages_xmls =
                TMA_Cloud.CloudML.ParseListOfXmlStrings(indent, list_xml);
            MyLinkedList<MyPage> pagesList = new MyLinkedList<MyPage>("");

            // The first page that fails stops the loop, so its failure is what ok keeps.
            foreach (string page_xml in pages_xmls)
            {
                ok = MakePages(indent, page_xml, pagesList, ref maxW);
                if (!ok) break;
            }
            // An empty page list never enters the loop, so ok stays false and nothing is written.
            if (!ok)
            {
                MyDebug.DPrint(sprintf("{0}MagePages returned false", indent));
                return ok;
            }

            // Raises a narrow width to the floor: 640 becomes 800, while 1200 stays 1200.
            maxW = Math.Max(maxW, kPageMin_W);
            // If a page fails, the pages already inserted stay in the document, but the method
            // returns before writing the file.
            foreach (MyPage page in pagesList)
            {
                ok = MyPDF.Make_PdfPage(indent, filename, page, pdfDocument, page_num++, maxW);
                if (!ok) break;
            }
            if (!ok)
            {
                MyDebug.DPrint(sprintf("{0}MagePages returned false", indent));
                return ok;
            }

            // The stream creates or truncates out_path before the document is written to that same
            // path.
            using (FileStream pdfStream = new FileStream(out_path, FileMode.Create))
            {
                pdfDocument.Write(out_path);
            }
            return ok;
        }

        /// <summary>
        /// Only a markup whose root is a MyPage succeeds. Any other root, or markup that fails to
        /// parse, returns false and adds nothing to the list.
        /// </summary>
        public static bool MakePages(string indent, string xml, MyLinkedList<MyPage> list,
                                     ref int maxW)
        {
            bool ok = false;

            MyDebug.Enable_DebugDPrints(indent);
            MyDebug.DPrint(sprintf("{0}get new Bitmap ", indent));
            // get the actual page size
            int width = 2500;
            // The page width comes from the topmost page on screen, or 2500 when there is none.
            // The height of 10 is only a starting value for the layout.
            MyPage tmp_page_top = APP.getTopmostMyPage();
            if (tmp_page_top != null) {
                width = tmp_page_top.myW;
            }

            int height = 10;

            MyView_Stk vs = new MyView_Stk(indent, "___pdf_vs___",
                                           new MyRectangle(new MySize(width, height), 0, null),
                                           false, eStkDir.Horz_LeftRight, eHorzAlign.Center, eVertAlign.Center);

            MyBase tmpM = ML.MakeFromXml(indent, xml, false);
            // Markup that cannot be built into an element stops the method here.
            if (tmpM == null) { return ok; }

            vs.myAddChild(indent, tmpM);

            // Debug output is switched off for the layout and switched back on only if it was on
            // before.
            bool was_on = MyDebug.TurnOff_Debug(indent);

            vs.CalcSizeLayout_NoThreadChk(indent);

            if (was_on)
            {
                MyDebug.TurnOn_Debug(indent);
            }

            if (tmpM is MyPage)
            {
                // maxW is assigned rather than compared with the earlier value, so the last
                // successful page decides it.
                maxW = width;
                list.Add(tmpM as MyPage);
                // Detaches the page from the temporary stack so that Make_PdfPage can add it to a
                // new one.
                tmpM.RemoveMe(indent);
                ok = true;
            }



            return ok;
        }

        /// <summary>
        /// Returns true only after the page image has been inserted into the document. Any
        /// exception is logged, and the method returns false.
        /// </summary>
        public static bool Make_PdfPage(string indent, string filename, 
                                        MyPage page,
                                        PdfDocument document, 
                                        int page_num,
                                        int maxW)
        {
            // ok is set only once the page is in the document, so an exception returns false.
            bool ok = false;
            try
            {
                // Buttons are removed before layout, so they take no space and are not drawn.
                removeButtons_pg(indent, page);

                int height = 20;

                MyDebug.DPrint(sprintf("{0}Making: {1}", indent, filename));

                MyView_Stk vs = new MyView_Stk(indent, "___pdf_vs___",
                                       new MyRectangle(new MySize(maxW, height), 0, null),
                                       false, eStkDir.Horz_LeftRight, eHorzAlign.Center, eVertAlign.Center);

                // Pins the stack to exactly maxW wide and at least 400 high. The height is then
                // taken from the page after layout.
                vs.Set_fixed_MinSize(indent, new MySize(maxW, kPageMin_H));
                vs.Set_fixed_Size(indent, new MySize(maxW, 0));

                int off_y_for_debug = 50;
                int off_y_for_PHP_text = APP.isMAC ? 50 : 0;
                String name = "www.pdfnotes.example              Page: " + page_num.ToString();

                // This first layout gives the page its natural height.
                vs.myAddChild(indent, page);
                
                // Reset the size of the stack

                vs.CalcSizeLayout_NoThreadChk(indent);

                // Forces the page to maxW wide while keeping its laid-out height. The stack is
                // then resized to match and laid out again, so vs.myH below equals that height.
                page.Set_fixed_MinSize(indent, new MySize(maxW, kPageMin_H));
                page.Set_mySize(indent, new MySize(maxW, page.myH));

                vs.Set_mySize(indent, new MySize(maxW, page.myH));
                vs.CalcSizeLayout_NoThreadChk(indent);

                // Fills the page background with gray.
                page._myBackgroundColor = MyColors.Gray;

                if (APP.Debug_NoteShapes)
                {
                    page.DumpAll(indent + "PDF-Check-For-Enabled-RN-A: ");
                }

                // set Y position

                page.myLoc_Y = off_y_for_debug;

                 if (APP.Debug_NoteShapes)
                 {
                     page.DumpAll(indent + "PDF-Check-For-Enabled-RN-B: ");
                }

                // The bitmap size is read from the stack's last layout.
                int pg_w = vs.myW;
                int pg_h = vs.myH;

                object tgt;

                // Get graphics context.

                MyForms.MyControl_BitMap.getBMandGraphic(indent, pg_w, pg_h, out tgt);

                // Y-axis flip. and make bottom zero

                (tgt as CGContext).TextMatrix = CGAffineTransform.MakeIdentity();
                (tgt as CGContext).ScaleCTM(1, -1);
                (tgt as CGContext).TranslateCTM(0, -(int) pg_h);

                // Draw Screen >>>>

                APP.__DoingPDF = true;

                // Row labels and layout are refreshed before the page is detached and drawn.
                page.DoRowLabels(indent);

                // Runs after DoRowLabels, so the refreshed labels are measured in the layout.
                page.CalcSizeLayout_NoThreadChk(indent);

                // remove from MyPhysicalView, but keep it to view/draw

                page.RemoveMe(indent);

                // Draws the detached page into the flipped bitmap context while the PDF flag is
                // set.
                APP.DrawScreenBitmap("PDF>>>>: ", page, tgt);

                APP.__DoingPDF = false;

                // Draw Screen <<<<

                CGImage img = ((CGBitmapContext)tgt).ToImage();
                // Wraps the bitmap in an NSImage at its pixel size. That image becomes the whole
                // content of the PDF page.
                var sys_img = new AppKit.NSImage(img, new CGSize((float)img.Width, (float)img.Height));

                // create a new PDF page from the image

                var pdfPage = new PdfPage(sys_img);
                // Inserts at a zero-based index, so page_num 1 goes to slot 0.
                document.InsertPage(pdfPage, page_num - 1);
                ok = true;
            }
            catch (Exception ex) 
            {
                Global.DumpException_no_Assert(ex, "");
            }

            bool assert_ok = ok;

            // The debug print state is restored on success and on failure, and the result of this
            // page is passed in.
            MyDebug.Restore_DebugDPrints(indent, ok);


            return assert_ok;
        }

        /// <summary>
        /// Replaces g's whole transform with a rotation of angle degrees about the rectangle's
        /// centre. For a rectangle at (0,0) that is 100×50, the pivot is (50,25). g must be a
        /// System.Drawing.Graphics.
        /// </summary>
        public static void Rotate(object g, MyRectangle r, float angle)
        {
            using (Matrix m = new Matrix())
            {
                // Rotate about the centre of the rectangle
                m.RotateAt(angle, new PointF(r.Left + r.Width / 2, r.Top + r.Height / 2));

                (g as Graphics).Transform = m;
            }
        }

        /// <summary>
        /// Sample page markup: one page with one section that holds a comment row, an equation row
        /// of cells and a drawing row. It has the form MakePages expects.
        /// </summary>
        public static string xml_test = "<my_page  my_stretch=\"True\" my_no_cursor_lt=\"True\" my_no_cursor_rt=\"True\" my_filename=\"111.tma\" my_justify=\"Left\" ><my_section my_widthp=\"100\" my_stretch=\"True\" my_matched_w=\"True\" my_no_cursor_lt=\"True\" my_no_cursor_rt=\"True\" my_justify=\"Left\"><my_eqrow_cmt my_widthp=\"100\" my_stretch=\"True\" my_matched_w=\"True\" my_no_cursor_lt=\"True\" my_no_cursor_rt=\"True\" my_justify=\"Left\"><my_eqlabel my_font=\"20\" my_stretch_h=\"True\" my_row=\"1\" my_col=\"1\" my_no_cursor_lt=\"True\" my_no_cursor_rt=\"True\"><mrow><mrow><mi>@@A;</mi><mi>@@1;</mi></mrow></mrow></my_eqlabel><my_eq_cmt my_widthp=\"100\" my_stretch=\"True\" my_matched_h=\"True\" my_no_cursor_lt=\"True\" my_no_cursor_rt=\"True\" my_justify=\"Left\"><mo>@@EmptyBox;</mo></my_eq_cmt></my_eqrow_cmt><my_eqrow my_widthp=\"100\" my_newrow=\"True\" my_stretch=\"True\" my_matched_w=\"True\" my_no_cursor_lt=\"True\" my_no_cursor_rt=\"True\" my_justify=\"Left\"><my_eqlabel my_font=\"20\" my_stretch_h=\"True\" my_row=\"1\" my_col=\"1\" my_no_cursor_lt=\"True\" my_no_cursor_rt=\"True\"><mrow><mrow><mi>@@A;</mi><mi>@@2;</mi></mrow></mrow></my_eqlabel><my_cell my_widthp=\"40\" my_matched_h=\"True\" my_row=\"1\" my_col=\"2\" my_no_cursor_lt=\"True\" my_no_cursor_rt=\"True\" my_justify=\"Right\"><mo>@@EmptyBox;</mo></my_cell><my_cell my_matched_h=\"True\" my_row=\"1\" my_col=\"3\" my_no_cursor_lt=\"True\" my_no_cursor_rt=\"True\" my_justify=\"Left\"><mo>@@equals;</mo></my_cell><my_cell my_widthp=\"-1\" my_stretch=\"True\" my_matched_h=\"True\" my_row=\"1\" my_col=\"4\" my_no_cursor_lt=\"True\" my_no_cursor_rt=\"True\" my_justify=\"Left\"><mn>@@1;</mn><mn>@@2;</mn></my_cell></my_eqrow><my_eqrow_drw my_widthp=\"100\" my_stretch=\"True\" my_matched_w=\"True\" my_no_cursor_lt=\"True\" my_no_cursor_rt=\"True\" my_justify=\"Left\"><my_eqlabel my_font=\"20\" my_stretch_h=\"True\" my_row=\"1\" my_col=\"1\" my_no_cursor_lt=\"True\" my_no_cursor_rt=\"True\"><mrow><mrow><mi>@@A;</mi><mi>@@3;</mi></mrow></mrow></my_eqlabel><my_drawing my_grid_h=\"42\" my_grid_spacing=\"16\"><my_shape my_grid_x=\"64\" my_grid_y=\"10\" my_grid_w=\"10\" my_grid_h=\"10\" my_grid_end_x=\"91\" my_grid_end_y=\"13\" my_shape_name=\"Rectangle\"></my_shape></my_drawing></my_eqrow_drw></my_section></my_page>";



        /// <summary>
        /// Any exception is logged and swallowed. The combined path is returned either way, or ""
        /// if Path.Combine itself threw.
        /// </summary>
        public static string MakeDirectory(string indent, string dir_base, string dirname)
        {
            string dir_full_name = "";

            try
            {
                // The combined path is what the caller gets back, whether or not the directory was
                // created.
                dir_full_name = Path.Combine(dir_base, dirname);
                MyDebug.DPrint_Output(sprintf("{0} CreateDirectory: '{1}'",indent, dir_full_name));
                MyDebug.DPrint_whereFrom($"{indent} CreateDirectory: '{dir_full_name}'");

                Directory.CreateDirectory(dir_full_name);

            } catch (Exception ex) {
                MyDebug.DPrint_Output(sprintf("{0}failed, path likely exists  '{1}'", indent,
                                        dir_full_name));
                APP.removeWarning(ex);
            }
            return dir_full_name;
        }


        // This method saves a byte array to arbitrary location (full_path_name) on the *device's* file system
        // Used on Mac in sandbox mode AND Web prod

        public static bool SavePdfPhysical(string indent, MemoryStream pdf, string full_path_name)
        {
            try
            {
                // Writes raw data to file. The code:
                BinaryWriter writer = new BinaryWriter(new FileStream(full_path_name, FileMode.Create));
                MyDebug.DPrint_Output(sprintf("{0}Write pdf to {1}", indent, full_path_name));
                // ToArray copies the whole buffer whatever the stream's position, so the caller
                // need not rewind the stream.
                byte[] data = pdf.ToArray();

                writer.Write(data);
                writer.Flush();
                writer.Close();

                // The message box shows the user documents path as the folder, not the directory
                // that full_path_name points to.
                string home_actual = MyFileSystem.kTMA_MyDocs_Path_User;

                // Keep only the part after the last separator_char
                // This is simpler than using Path.GetFileName()
                // on Mac our* file name doesn't have a file extension

                string file_name = full_path_name.Remove(0, full_path_name.LastIndexOf(SysConst.kSeparatorStr) + 1);
                // file_name above is the text after the last separator: "a/b/report" gives
                // "report". A path with no separator gives LastIndexOf −1, and the whole path is
                // kept.
                APP.SendMsgBox_OK(indent,
                                          "Pdf saved to:", home_actual, file_name);
                // Returns true only after both the write and the message box. Failures are logged,
                // and false is returned below.
                return true;
            }
            catch (Exception ex)
            {
                MyDebug.DPrint_Output(sprintf("{0}failed, path likely exists  '{1}'", indent,
                                        full_path_name));
                MyDebug.DPrint_Output(sprintf("{0}failed, {1}", indent, ex.Message));
                APP.removeWarning(ex);
            }
            return false;
        }

        /// <summary>
        /// Decodes a base64 PDF and saves it under filename in the PDFs documents folder. Returns
        /// false for an invalid string, bad base64 or a failed write.
        /// </summary>
        public static bool SaveFileToDownloads(string indent, string pdf64bit_string, string filename)
        {
            bool ok = false;
            MemoryStream pdf;
            byte[] byteArray;
            string full_path_name = "";

            try
            {
                string file = filename;
                // A string that APP.isValid rejects returns false before any decoding.
                if (!APP.isValid(pdf64bit_string)) {
                    MyDebug.DPrint_eyeCatcher($"{indent}pdf64bit_string is invalid");
                    return ok;
                }
                // Bad base64 throws FormatException here, and that case is handled below.
                byteArray = Convert.FromBase64String(pdf64bit_string);

                pdf = new MemoryStream();

                pdf.Write(byteArray, 0, byteArray.Length);
                // Rewinds the stream to the start after the bytes are written.
                pdf.Seek(0, SeekOrigin.Begin);

                // The file name is used as given, and no extension is added.
                full_path_name = Path.Combine(MyFileSystem.kTMA_MyDocs_Path__PDFs, file);

                // SavePdfPhysical catches its own exceptions and reports failure through its
                // return value.
                ok = SavePdfPhysical(indent, pdf, full_path_name);
            }
            catch (System.ArgumentNullException)
            {
                MyDebug.DPrint_Output(sprintf("{0}Base 64 string is null.", indent));
                pdf = null;
                ok = false;
            }
            catch (System.FormatException)
            {
                MyDebug.DPrint_Output(sprintf("{0} Base 64 string length is not 4 or is not an even multiple of 4.", indent));
                pdf = null;
                ok = false;
            }
            catch (System.Exception ex)
            {
                // Failures whose message contains "cannot access" show the path to the user.
                // full_path_name may still be "" if the failure came before it was set.
                if (ex.Message.Contains("cannot access"))
                {
                    MyDebug.DPrint_Output(sprintf("{0} {1}", indent, ex.Message));
                    APP.SendMsgBox_OK(indent, sprintf("Cannot access {0}", full_path_name), MyForms.MyFormType.myDoNothing_OK);
                    return ok;

                }
                else
                {
                    // Any other failure is dumped, and the method returns false.
                    ex.DumpException("");
                }
                pdf = null;
                ok = false;
            }
            return ok;
        }
    }
}
